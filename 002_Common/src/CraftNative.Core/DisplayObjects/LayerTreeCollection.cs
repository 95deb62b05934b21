/*
 * Builds the layer panel's tree of rows from the objects on the canvas manager's layers, and keeps
 * it in step with the manager's selection. Update maps the existing rows by canvas object, and
 * Fill then rebuilds Items recursively, so a row whose object is still there keeps its state.
 * Selection lives in the manager: ClearAndSelectItems writes it, and UpdateSelection makes every
 * row report IsSelected again. AllItems walks the tree depth-first, with each parent before its
 * children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CraftNative.Core.ViewModels;
using ScanCanvas;

namespace CraftNative.Core.DisplayObjects
{
    // The rows of the layer panel: the canvas's objects, front-most first, groups holding their members.
    public class LayerTreeCollection
    {
        internal LayerTreeCollection(CanvasViewModel canvasViewModel)
        {
            CanvasViewModel = canvasViewModel;
        }

        // The rows or their selection changed.
        public event Action TreeChanged;

        internal CanvasViewModel CanvasViewModel { get; }

        internal Manager Manager => CanvasViewModel.CanvasManager;

        public ObservableCollection<LayerDisplayObject> Items { get; } = new ObservableCollection<LayerDisplayObject>();

        public IEnumerable<LayerDisplayObject> AllItems => Flatten(Items);

        public IEnumerable<LayerDisplayObject> SelectedItems => AllItems.Where(row => row.IsSelected);

        // Rebuilds the rows from the canvas, keeping the rows (and their state) of the objects still there.
        public void Update()
        {
            // Each canvas object may have only one row in the tree, since ToDictionary throws on a
            // duplicate key.
            var rows = AllItems.ToDictionary(row => row.ScanCanvasObject);
            var objects = Manager.LayerManager.Layers.SelectMany(layer => layer.Items.Items);
            Fill(Items, objects, null, rows);
            TreeChanged?.Invoke();
        }

        void Fill(ObservableCollection<LayerDisplayObject> target, IEnumerable<IScanCanvasObject> objects, LayerDisplayObject parent, Dictionary<IScanCanvasObject, LayerDisplayObject> rows)
        {
            // Rows whose objects are gone are not re-added, so they drop out of the tree.
            target.Clear();
            // The last object in the list comes first, so objects [A, B, C] give rows C, B, A.
            foreach (var obj in objects.Reverse())
            {
                if (!rows.TryGetValue(obj, out var row))
                {
                    row = new LayerDisplayObject(this, obj);
                }
                // The parent is set again because a reused row may now sit in a different group,
                // or at the top level.
                row.Parent = parent;
                target.Add(row);
                var group = obj.AsGroup();
                // A non-group gets an empty child list. A group's members are filled in under this
                // row by the same rules.
                Fill(row.Children, group == null ? new IScanCanvasObject[0] : group.Items.Items, row, rows);
                // The row is refreshed only after its children are in place.
                row.Refresh();
            }
        }

        public void UpdateSelection()
        {
            foreach (var row in AllItems)
            {
                // This only raises the notification, so each row re-reads its selection state.
                row.RaisePropertyChanged(() => row.IsSelected);
            }
            TreeChanged?.Invoke();
        }

        public void ClearAndSelectItems(params LayerDisplayObject[] items)
        {
            // The selection is cleared first, so only the given items end up selected. With no
            // items, nothing is selected.
            Manager.SelectionImpl.ClearSelection();
            foreach (var item in items)
            {
                Manager.SelectionImpl.Add(item.ScanCanvasObject);
            }
        }

        // The single selected row starts taking a new name.
        public void SetLayerTextEditMode()
        {
            var selected = SelectedItems.ToList();
            // With no row selected, or with several, nothing starts editing.
            if (selected.Count == 1)
            {
                selected[0].IsEditing = true;
            }
        }

        // The free-forms an object is made of.
        internal IEnumerable<IFreeForm> FreeForms(IScanCanvasObject obj)
        {
            var group = obj.AsGroup();
            // Groups are walked recursively, so a group holding a form and a sub-group of two
            // forms yields three entries.
            return group == null ? new[] { obj.AsFreeForm() } : group.Items.Items.SelectMany(FreeForms);
        }

        static IEnumerable<LayerDisplayObject> Flatten(IEnumerable<LayerDisplayObject> rows)
        {
            // This is a pre-order walk: a row, then all of its descendants, then its next sibling.
            return rows.SelectMany(row => new[] { row }.Concat(Flatten(row.Children)));
        }
    }
}
