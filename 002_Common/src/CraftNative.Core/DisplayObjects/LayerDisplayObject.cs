using System;
using System.Collections.ObjectModel;
using System.Linq;
using BCL.Core.Interface;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Figure.LineProperty;

namespace CraftNative.Core.DisplayObjects
{
    public enum LayerTypes
    {
        Object,
        // A group: its members are the rows inside it.
        Folder,
        // A shape filled white, whose thumbnail needs a dark ground.
        LAYER_WHITE_FOREGROUND,
    }

    // A row of the layer panel: an object of the canvas, with the rows of a group's members inside it.
    public class LayerDisplayObject : MvxNotifyPropertyChanged
    {
        readonly LayerTreeCollection tree;
        string signature;
        byte[] thumbnail;
        bool isExpanded;
        bool isEditing;

        internal LayerDisplayObject(LayerTreeCollection tree, IScanCanvasObject scanCanvasObject)
        {
            this.tree = tree;
            ScanCanvasObject = scanCanvasObject;
            VisibilityButtonCommand = new PropertyBindableCommand(() => Apply(() => Manager.SCObjectImpl.SetVisible(!ScanCanvasObject.Visible)), () => !ScanCanvasObject.Locked);
            LockButtonCommand = new PropertyBindableCommand(() => Apply(() => Manager.SCObjectImpl.SetLocked(!ScanCanvasObject.Locked)), () => ScanCanvasObject.Visible);
        }

        Manager Manager => tree.Manager;

        public IScanCanvasObject ScanCanvasObject { get; }

        public LayerDisplayObject Parent { get; internal set; }

        // The rows of a group's members, front-most first.
        public ObservableCollection<LayerDisplayObject> Children { get; } = new ObservableCollection<LayerDisplayObject>();

        public LayerTypes LayerType
        {
            get
            {
                if (ScanCanvasObject.IsGroup()) return LayerTypes.Folder;
                return ScanCanvasObject.AsFreeForm().FillColor == 0xFFFFFFFF ? LayerTypes.LAYER_WHITE_FOREGROUND : LayerTypes.Object;
            }
        }

        // The object's name; a new name is one undo step.
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(ScanCanvasObject.Name)) return ScanCanvasObject.Name;
                var figure = ScanCanvasObject.AsFreeForm()?.Figure;
                return figure == null ? "GROUP" : figure.IsText ? figure.Text : figure.IsImage ? "IMAGE" : "SHAPE";
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value) || value == Name) return;
                ScanCanvasObject.Name = value;
                Manager.HistoryManager.Record();
                RaisePropertyChanged(() => Name);
            }
        }

        public bool IsSelected
        {
            get { return Manager.SelectionImpl.SelectedItems.Contains(ScanCanvasObject); }
            set
            {
                if (value == IsSelected) return;
                if (value) Manager.SelectionImpl.Add(ScanCanvasObject);
                else Manager.SelectionImpl.Remove(ScanCanvasObject);
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; RaisePropertyChanged(() => IsExpanded); }
        }

        // The name is being typed.
        public bool IsEditing
        {
            get { return isEditing; }
            set { isEditing = value; RaisePropertyChanged(() => IsEditing); }
        }

        // Where a row dropped on this one goes.
        public InsertionPosition InsertionPosition { get; set; }

        // The object changed since its thumbnail was last taken.
        public bool ShouldUpdateThumbnail { get; private set; } = true;

        // A PNG picture of the object.
        public byte[] Thumbnail
        {
            get
            {
                if (thumbnail == null || ShouldUpdateThumbnail)
                {
                    var freeForm = ScanCanvasObject.AsFreeForm();
                    thumbnail = freeForm != null && freeForm.IsImage
                        ? Convert.FromBase64String(freeForm.Figure.Base64ThumbnailImage)
                        : Manager.ThumbnailCreator.CreateTilingThumbnail(tree.FreeForms(ScanCanvasObject).ToList());
                    ShouldUpdateThumbnail = false;
                }
                return thumbnail;
            }
        }

        // The line attribute of the object's lines, when they all have the same one.
        public CutDrawType? CutDraw
        {
            get
            {
                var types = tree.FreeForms(ScanCanvasObject).Select(f => f.LineProp.CutDraw).Distinct().ToList();
                return types.Count == 1 ? types[0] : (CutDrawType?)null;
            }
        }

        public string CutDrawTooltip => CutDraw.HasValue ? LineAttributeDisplayObjects.GetDisplayName(CutDraw.Value) : "";

        public PropertyBindableCommand VisibilityButtonCommand { get; }

        public PropertyBindableCommand LockButtonCommand { get; }

        // The line attributes this row's menu offers; each command takes the row.
        public ObservableCollection<IContextMenuItemContext> AttributeContextMenuItemCollection => tree.CanvasViewModel.LayerTreeViewModel.CreateAttributeMenu(CutDraw);

        public bool ShouldShowInsertionGuide(LayerDisplayObject from) => CanDrop(from);

        // A row may go beside this one, or into it when it is a group, unless this row is inside it.
        public bool CanDrop(LayerDisplayObject from)
        {
            if (from == null || from == this || (InsertionPosition == InsertionPosition.Inner && LayerType != LayerTypes.Folder)) return false;
            for (var row = Parent; row != null; row = row.Parent)
            {
                if (row == from) return false;
            }
            return true;
        }

        // Moves the dragged row's object in front of the target's (above its row), behind it, or into the group.
        public void DropAction(LayerDisplayObject from, LayerDisplayObject to)
        {
            var position = to.InsertionPosition;
            Manager.SCObjectImpl.MoveObject(from.ScanCanvasObject, to.ScanCanvasObject, position == InsertionPosition.Inner, position != InsertionPosition.Bottom);
        }

        // Works on this row's object alone.
        void Apply(Action action)
        {
            tree.ClearAndSelectItems(this);
            action();
        }

        // After a change of the canvas: notes whether the object looks different and tells the views.
        internal void Refresh()
        {
            var now = string.Join(";", ScanCanvasObject.Bounds.ToSK(), CutDraw, ScanCanvasObject.Visible, LayerType, tree.FreeForms(ScanCanvasObject).Sum(f => f.Figure.Path.PointCount));
            ShouldUpdateThumbnail |= now != signature;
            signature = now;
            RaiseAllPropertiesChanged();
        }
    }
}
