/*
 * Ties the canvas Manager to the main window: the layer tree and its collection, the undo and redo
 * commands, and a check before the document closes. Commands made by CreateCommand observe every
 * property change of this view model, so RaisePropertyChanged here re-evaluates them.
 * InitializeManager registers OnCanvasMessage, and each canvas message, by its id, refreshes the
 * layer rows, marks the file modified, re-raises undo and redo, or raises ToolModeChanged. The
 * constructor adds CanCloseFile to the application's close checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BCL.Core.Interface;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using ScanCanvas;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Messages;
using ScanCanvas.Tool;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The main window's canvas: its manager, the layer rows of its objects, undo and redo.
    public class CanvasViewModel : DrawableViewModel
    {
        public CanvasViewModel()
        {
            // The layer collection and the tree view model are both given this view model. Manager
            // may still be null at this point, so every command below checks for it.
            LayerTreeCollection = new LayerTreeCollection(this);
            LayerTreeViewModel = new LayerTreeViewModel(this);
            // Undo and redo go through Step, which ends any text edit first. CanUndo and CanRedo
            // are read only after CreateCommand has found a Manager.
            UndoCommand = CreateCommand(() => Step(Manager.HistoryManager.Undo), () => Manager.HistoryManager.CanUndo);
            RedoCommand = CreateCommand(() => Step(Manager.HistoryManager.Redo), () => Manager.HistoryManager.CanRedo);
            // Closing the application calls CanCloseFile, so unsaved changes are dealt with before
            // the program exits.
            ApplicationManager.Instance.CanCloseFunction += CanCloseFile;
        }

        // The unit lengths typed or stepped by keys are in.
        public static Unit BaseUnit => UnitManager.Instance.BaseUnit;

        public Manager CanvasManager => Manager;

        // The canvas's tool changed.
        public event Action ToolModeChanged;

        public LayerTreeViewModel LayerTreeViewModel { get; }

        public LayerTreeCollection LayerTreeCollection { get; }

        public PropertyBindableCommand UndoCommand { get; }

        public PropertyBindableCommand RedoCommand { get; }

        /// <summary>
        /// When there is no Manager, or the selection gives null, this is an empty array, so the
        /// selection queries below still work.
        /// </summary>
        IEnumerable<IScanCanvasObject> Selected => Manager?.SelectionImpl.SelectedItems ?? (IEnumerable<IScanCanvasObject>)new IScanCanvasObject[0];

        /// <summary>
        /// True when any selected object turns into a free form that SCObjectImpl reports as
        /// compound.
        /// </summary>
        internal bool HasCompoundSelected => Selected.Select(o => o.AsFreeForm()).Any(f => f != null && SCObjectImpl.IsCompound(f));

        // Ungrouping releases the selected groups, or else splits the selected compound paths.
        public string UngroupTitle => !Selected.Any(o => o.IsGroup()) && HasCompoundSelected ? Resources.LAYER_MENU_DETACH : Resources.LAYER_MENU_UNGROUP;

        public ObservableCollection<IContextMenuItemContext> ContextMenuItemCollection => LayerTreeViewModel.GetContextMenuItemCollection();

        public bool IsPathEditMode() => Manager.ElementManager.IsActive();

        // Starts typing into the selected text.
        public void EnterTextEditMode()
        {
            // Uses the first selected free form whose figure is text; any other selected objects
            // are ignored.
            var text = Selected.Select(o => o.AsFreeForm()).FirstOrDefault(f => f != null && f.Figure.IsText);
            if (text == null) return;
            // The text tool is switched on before the edit starts on the chosen object.
            Manager.ToolManager.ChangeTool<ToolInputText>();
            Manager.TextObjectCanvasManager.BeginTextEdit(text);
        }

        // Asked before the document is closed: a changed document is saved or dropped as the user answers, or stays on cancel.
        public bool CanCloseFile()
        {
            if (!FileStateManager.Instance.IsModified) return true;
            // Null stands for Cancel. It is also the result if no button action runs.
            bool? save = null;
            CDI.Resolve<IMessageDialogService>().Show(new MessageData(MessageDialogType.Question, Resources.MESSAGE_TITLE_SAVE_CONFIRM, Resources.MESSAGE_BODY_SAVE_CONFIRM, null, new List<MessageDialogButton>
            {
                new MessageDialogButton(Resources.BUTTON_TITLE_SAVE, () => save = true, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
                new MessageDialogButton(Resources.BUTTON_TITLE_DONT_SAVE, () => save = false),
                new MessageDialogButton(Resources.BUTTON_TITLE_CANCEL, () => save = null),
            }));
            // Cancel (null) returns false and keeps the document open, and Don't save returns
            // true; only Save goes on to the code below.
            if (save != true) return save == false;
            var files = FcmxManager.Instance;
            // A document that has never been saved goes through file selection; otherwise it is
            // written to its current path. The save's result decides whether the close goes ahead.
            return FileStateManager.Instance.IsNewCreate ? files.SelectAndSaveFile(Manager) : files.SaveFile(Manager, FileStateManager.Instance.CurrentFilePath);
        }

        // A command on the canvas: it can run once the canvas is there and its condition holds; the canvas's changes re-evaluate it.
        internal PropertyBindableCommand CreateCommand(Action execute, Func<bool> canExecute = null)
        {
            // Manager is checked first, so canExecute never runs while there is no canvas.
            var command = new PropertyBindableCommand(execute, () => Manager != null && (canExecute == null || canExecute()));
            // No property names are given, so a change to any property of this view model,
            // UngroupTitle included, raises CanExecuteChanged again.
            command.ObservesProperties(this);
            return command;
        }

        internal PropertyBindableCommand<T> CreateCommand<T>(Action<T> execute, Func<T, bool> canExecute)
        {
            // Unlike the overload without a parameter, this one needs a canExecute.
            var command = new PropertyBindableCommand<T>(execute, parameter => Manager != null && canExecute(parameter));
            command.ObservesProperties(this);
            return command;
        }

        void Step(Action undoOrRedo)
        {
            // An open text edit is ended first, so no text edit stays open across the history
            // change.
            Manager.TextObjectCanvasManager.EndTextEdit();
            undoOrRedo();
        }

        protected override void InitializeManager()
        {
            // Only messages with these ids reach OnCanvasMessage, so id 103 goes to its default
            // branch.
            Manager.MessageCenter.AddReceiver(OnCanvasMessage, new[] { 100, 101, 102, 103 });
        }

        void OnCanvasMessage(SCMessageBase message)
        {
            // Ids 100 and 101 break out to the UngroupTitle update at the end; 102 and every other
            // id return early and skip it.
            switch (message.Id)
            {
                case 100:
                    LayerTreeCollection.UpdateSelection();
                    break;
                case 101:
                    // Marks the document modified before the rows are rebuilt, so that
                    // CanCloseFile will ask whether to save.
                    FileStateManager.Instance.IsModified = true;
                    LayerTreeCollection.Update();
                    break;
                case 102:
                    // Both commands are raised again, because a single history change can alter
                    // CanUndo, CanRedo or both.
                    UndoCommand.RaiseCanExecuteChanged();
                    RedoCommand.RaiseCanExecuteChanged();
                    return;
                default:
                    ToolModeChanged?.Invoke();
                    return;
            }
            // Raising this also re-evaluates every command made by CreateCommand, since those
            // commands observe all properties of this view model.
            RaisePropertyChanged(() => UngroupTitle);
        }
    }
}
