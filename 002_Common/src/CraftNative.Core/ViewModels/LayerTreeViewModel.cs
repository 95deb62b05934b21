/*
 * Each command pairs an action on the canvas manager's object or selection part with a test of the
 * current selection or objects. Every call goes through Manager, so commands act on whatever
 * manager the canvas view model holds at the time. The four fixed arrange commands wrap the one
 * parameterized ArrangeCommand. The context menus reuse these same command instances. Each row's
 * attribute menu draws on the list that UpdateAttributeContextMenuItemCollection last captured.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BCL.Core.Interface;
using CraftNative.Core.CommandObject;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Common;
using ScanCanvas.Figure.LineProperty;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The commands on the canvas's objects that the layer panel, the menus and the shortcut keys share.
    public class LayerTreeViewModel : MvxViewModel
    {
        // In the order of ScanCanvas.Common.ArrangeType.
        public enum ArrangeKind
        {
            /// <summary>
            /// The values 0 to 3 matter, because ArrangeCommand casts them to ArrangeType through
            /// int.
            /// </summary>
            BringToFront,
            BringForward,
            SendBackward,
            SendToBack,
            /// <summary>
            /// The upper-case names are aliases with the same values, so either spelling maps to
            /// the same arrange type.
            /// </summary>
            BRING_TO_FRONT = BringToFront,
            BRING_FORWARD = BringForward,
            SEND_BACKWARD = SendBackward,
            SEND_TO_BACK = SendToBack,
        }

        readonly CanvasViewModel canvasViewModel;
        /// <summary>
        /// Set by UpdateAttributeContextMenuItemCollection; menus built before the next update keep
        /// the old list.
        /// </summary>
        List<CutDrawType> attributeTypes;

        public LayerTreeViewModel(CanvasViewModel canvasViewModel)
        {
            this.canvasViewModel = canvasViewModel;

            CopyCommand = canvasViewModel.CreateCommand(() => Objects.Copy(), () => Selection.HasSelection);
            CutCommand = canvasViewModel.CreateCommand(() => Objects.Cut(), () => Selection.HasSelection);
            PasteCommand = canvasViewModel.CreateCommand(() => Objects.Paste(), () => Objects.CanPaste);
            // Enabled whenever the canvas has any object, even if all are already selected.
            SelectAllCommand = canvasViewModel.CreateCommand(() => Selection.SelectAll(), () => Manager.GetAllObjects<IScanCanvasObject>().Any());
            SelectionClearCommand = canvasViewModel.CreateCommand(() => Selection.ClearSelection(), () => Selection.HasSelection);
            DuplicateCommand = canvasViewModel.CreateCommand(() => Objects.Duplicate(), () => Selection.HasSelection);
            DeleteCommand = canvasViewModel.CreateCommand(() => Objects.Delete(), () => Selection.HasSelection);
            // With a mixed selection, Show and Hide are both enabled.
            ShowSelectedLayerCommand = canvasViewModel.CreateCommand(() => Objects.SetVisible(true), () => Selected.Any(o => !o.Visible));
            HideSelectedLayerCommand = canvasViewModel.CreateCommand(() => Objects.SetVisible(false), () => Selected.Any(o => o.Visible));
            LockSelectedLayerCommand = canvasViewModel.CreateCommand(() => Objects.SetLocked(true), () => Selected.Any(o => !o.Locked));
            UnlockAllLayerCommand = canvasViewModel.CreateCommand(() => Objects.UnlockAll(), () => Manager.GetAllObjects<IScanCanvasObject>().Any(o => o.Locked));
            // Grouping needs at least two selected objects.
            GroupCommand = canvasViewModel.CreateCommand(() => Objects.Group(), () => Selected.Count() > 1);
            UngroupCommand = canvasViewModel.CreateCommand(Ungroup, () => Selected.Any(o => o.IsGroup()) || canvasViewModel.HasCompoundSelected);

            // The cast keeps the number: SendBackward (2) becomes ArrangeType value 2. Can-execute
            // ignores the kind.
            ArrangeCommand = canvasViewModel.CreateCommand<ArrangeKind>(kind => Objects.Arrange((ArrangeType)(int)kind), kind => Selection.HasSelection);
            ArrangeBringToFrontCommand = ArrangeKindCommand(ArrangeKind.BringToFront);
            ArrangeBringForwardCommand = ArrangeKindCommand(ArrangeKind.BringForward);
            ArrangeSendBackwardCommand = ArrangeKindCommand(ArrangeKind.SendBackward);
            ArrangeSendToBackCommand = ArrangeKindCommand(ArrangeKind.SendToBack);

            // Fills attributeTypes before any row can ask for its menu.
            UpdateAttributeContextMenuItemCollection();
        }

        Manager Manager => canvasViewModel.CanvasManager;

        SCObjectImpl Objects => Manager.SCObjectImpl;

        SelectionImpl Selection => Manager.SelectionImpl;

        IEnumerable<IScanCanvasObject> Selected => Selection.SelectedItems;

        public PropertyBindableCommand CopyCommand { get; }
        public PropertyBindableCommand CutCommand { get; }
        public PropertyBindableCommand PasteCommand { get; }
        public PropertyBindableCommand SelectAllCommand { get; }
        public PropertyBindableCommand SelectionClearCommand { get; }
        public PropertyBindableCommand DuplicateCommand { get; }
        public PropertyBindableCommand DeleteCommand { get; }
        public PropertyBindableCommand ShowSelectedLayerCommand { get; }
        public PropertyBindableCommand HideSelectedLayerCommand { get; }
        public PropertyBindableCommand LockSelectedLayerCommand { get; }
        public PropertyBindableCommand UnlockAllLayerCommand { get; }
        public PropertyBindableCommand GroupCommand { get; }
        // Ungroups the selected groups, or else splits the selected compound paths.
        public PropertyBindableCommand UngroupCommand { get; }
        public PropertyBindableCommand<ArrangeKind> ArrangeCommand { get; }
        public PropertyBindableCommand ArrangeBringToFrontCommand { get; }
        public PropertyBindableCommand ArrangeBringForwardCommand { get; }
        public PropertyBindableCommand ArrangeSendBackwardCommand { get; }
        public PropertyBindableCommand ArrangeSendToBackCommand { get; }

        PropertyBindableCommand ArrangeKindCommand(ArrangeKind kind)
        {
            // Can-execute is delegated too, so the fixed commands are enabled exactly when
            // ArrangeCommand is.
            return canvasViewModel.CreateCommand(() => ArrangeCommand.Execute(kind), () => ArrangeCommand.CanExecute(kind));
        }

        void Ungroup()
        {
            // Groups take precedence: a selection holding both a group and a compound path is only
            // ungrouped.
            if (Selected.Any(o => o.IsGroup()))
            {
                Objects.Ungroup();
            }
            else
            {
                Objects.Detach();
            }
        }

        // The menu of the canvas and of the layer panel.
        public ObservableCollection<IContextMenuItemContext> GetContextMenuItemCollection()
        {
            // Leading entries, then the arrange submenu as one nested item, then the visibility
            // and lock entries.
            var items = Items(
                (Resources.EDIT_MENU_CUT, CutCommand),
                (Resources.EDIT_MENU_COPY, CopyCommand),
                (Resources.EDIT_MENU_PASTE, PasteCommand),
                (Resources.LAYER_MENU_DUPLICATE, DuplicateCommand),
                (Resources.LAYER_MENU_DELETE, DeleteCommand),
                (null, null),
                (Resources.LAYER_MENU_GROUP, GroupCommand),
                (canvasViewModel.UngroupTitle, UngroupCommand)).ToList();
            items.Add(new ContextMenuItem(Resources.LAYER_MENU_ARRANGE, Items(
                (Resources.LAYER_MENU_ARRANGE_BRING_TO_FRONT, ArrangeBringToFrontCommand),
                (Resources.LAYER_MENU_ARRANGE_BRING_FORWARD, ArrangeBringForwardCommand),
                (Resources.LAYER_MENU_ARRANGE_SEND_BACKWARD, ArrangeSendBackwardCommand),
                (Resources.LAYER_MENU_ARRANGE_SEND_TO_BACK, ArrangeSendToBackCommand))));
            items.AddRange(Items(
                (null, null),
                (Resources.LAYER_MENU_SHOW, ShowSelectedLayerCommand),
                (Resources.LAYER_MENU_HIDE, HideSelectedLayerCommand),
                (Resources.LAYER_MENU_LOCK, LockSelectedLayerCommand),
                (Resources.LAYER_MENU_UN_LOCK_ALL, UnlockAllLayerCommand)));
            // Each call builds a new collection with the current titles.
            return new ObservableCollection<IContextMenuItemContext>(items);
        }

        // Menu entries of titles and commands; a null title is a separator.
        static IEnumerable<IContextMenuItemContext> Items(params (string Title, ICommand Command)[] entries)
        {
            return entries.Select(e => e.Title == null ? ContextMenuItem.Separator : new ContextMenuItem(e.Title, e.Command));
        }

        // The line attributes the rows' menus offer follow the licences.
        public void UpdateAttributeContextMenuItemCollection()
        {
            // The activated list is read at call time. Each row's menu property is raised so rows
            // rebuild their menus from it.
            attributeTypes = LineAttributeDisplayObjects.ActivatedTypes;
            foreach (var row in canvasViewModel.LayerTreeCollection.AllItems)
            {
                row.RaisePropertyChanged(() => row.AttributeContextMenuItemCollection);
            }
        }

        // A row's menu of line attributes, the current one checked; the command gives the row's object the attribute.
        internal ObservableCollection<IContextMenuItemContext> CreateAttributeMenu(CutDrawType? current)
        {
            // One entry per attribute in list order. Comparing with a null current checks none.
            return new ObservableCollection<IContextMenuItemContext>(attributeTypes.Select(type => new ContextMenuItem(
                LineAttributeDisplayObjects.GetDisplayName(type),
                new PropertyBindableCommand<LayerDisplayObject>(row =>
                {
                    // The row the command runs for becomes the only selection, since SetCutDraw
                    // acts on the selection.
                    canvasViewModel.LayerTreeCollection.ClearAndSelectItems(row);
                    Objects.SetCutDraw(type);
                }, row => row != null),
                type == current)));
        }
    }
}
