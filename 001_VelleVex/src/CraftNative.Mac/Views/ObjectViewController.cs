/*
 * Keeps two collection views in step with ObjectViewModel. The category collection gets its
 * delegate and data source once. The shape collection gets a new layout, delegate and data source,
 * built for the selected category's type, on every selection change. A change of SelectedCategory
 * reloads the categories and rebuilds the shape collection.
 */
using System;
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.DataSource;
using CraftNative.Mac.Views.Base;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    // The object panel: the categories, and the shapes of the chosen one, which a click or a drag puts on the canvas.
    [Register("ObjectViewController")]
    public class ObjectViewController : ViewControllerBase
    {
        public ObjectViewController() : base("ObjectView", NSBundle.MainBundle)
        {
        }

        public new ObjectViewModel ViewModel
        {
            get => (ObjectViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        // Shown in a floating window of its own, which has no button to float it.
        public bool IsFloatedView { get; set; }

        public override string Title => CraftNative.Resources.Strings.Resources.TOOLTIP_SHAPES;

        [Outlet]
        NSCollectionView categoryCollection { get; set; }

        [Outlet]
        NSCollectionView shapeCollection { get; set; }

        [Outlet]
        NSButton buttonFloatObject { get; set; }

        protected override void InitializeViews()
        {
            // IsFloatedView must be set before the views are initialized, since it is read only
            // here.
            buttonFloatObject.Hidden = IsFloatedView;
            categoryCollection.Delegate = new ObjectCategoryDelegate(ViewModel, categoryCollection);
            categoryCollection.DataSource = new SubCategoryDataSource(ViewModel);
            ShowShapes();
            ViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ViewModel.SelectedCategory))
                {
                    categoryCollection.ReloadData();
                    ShowShapes();
                }
            };
        }

        void ShowShapes()
        {
            // SelectedCategory must be set when this runs; its Type decides which shapes the
            // layout, delegate and data source cover.
            var type = ViewModel.SelectedCategory.Type;
            // All three are replaced together so that layout, sizing and data refer to the same
            // category type.
            shapeCollection.CollectionViewLayout = new SelectedShapeDataFlowLayout(type);
            shapeCollection.Delegate = new AutoSizeCollectionViewDelegateFLowLayout(ViewModel, type);
            shapeCollection.DataSource = new SelectedShapeDataSource(ViewModel, type);
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<ObjectViewController, ObjectViewModel>();
            // The float button is bound through its Activated event to FloatWindowCommand.
            set.Bind(buttonFloatObject).For("Activated").To(vm => vm.FloatWindowCommand);
            set.Apply();
        }
    }
}
