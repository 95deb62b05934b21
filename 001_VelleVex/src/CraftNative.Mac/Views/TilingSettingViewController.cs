/*
 * Runs the tiling dialog on a TilingSettingDialogViewModel. ViewDidLoad binds the tiling size
 * popup, and the base class then calls InitializeViews and SetBindings. Those bind the file name,
 * the weeding box checkbox and two numeric fields, fill the tile collection, and add the dialog
 * buttons. The tile collection reloads when the view model replaces TiledFCMCollection and on
 * every edit of the file name.
 */
using System;
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.Cell;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Mac.Views.Windows;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The tiling dialog: the tiles' file name, mat size, overlap and weeding box, the tiles they make; its buttons export them or cancel.
    [Register("TilingSettingViewController")]
    public class TilingSettingViewController : ViewControllerBase
    {
        public TilingSettingViewController() : base("TilingSettingView", NSBundle.MainBundle)
        {
        }

        public new TilingSettingDialogViewModel ViewModel
        {
            get => (TilingSettingDialogViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Trailing dots of the menu title are dropped, so a title such as "Tiling..." becomes
        /// "Tiling".
        /// </summary>
        public override string Title => Resources.PREMIUM_MENU_TILING.TrimEnd('.');

        // Before the base class has the buttons apply the fields first, which would show the old choice again.
        public override void ViewDidLoad()
        {
            popupTilingSize.BindList(ViewModel.TilingSizeCollection, ViewModel, () => ViewModel.SelectedTilingSize, size => ViewModel.SelectedTilingSize = size);
            base.ViewDidLoad();
        }

        protected override void InitializeViews()
        {
            checkBoxWeedingBox.Title = Resources.CHECKBOX_ADD_WEEDING_BOX;
            // The data source reads the view model's TiledFCMCollection each time the collection
            // view asks for items.
            tileCollection.DataSource = new TileDataSource(ViewModel);
            // Only a change to TiledFCMCollection reloads the tiles; other property changes are
            // ignored here.
            ViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ViewModel.TiledFCMCollection))
                {
                    tileCollection.ReloadData();
                }
            };
            // Each button first pushes the values still being edited into the view model, and only
            // then runs ButtonSelectedCommand on the current values.
            DialogButtons.Add(buttonArea, ViewModel.CommonButtonList, button =>
            {
                ApplyEditingValues();
                ViewModel.ButtonSelectedCommand.Execute(button);
            });
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<TilingSettingViewController, TilingSettingDialogViewModel>();
            set.Bind(textFileName).For(v => v.StringValue).To(vm => vm.FileName);
            set.Bind(checkBoxWeedingBox).For(v => v.State).To(vm => vm.AddWeedingBox);
            // Overlap's value, range, step, unit and decimal places all come from the view model;
            // Unit and Decimal are shared with the weeding spacing field.
            numericUpDownOverlap.Bind(set)
                .With(v => v.Value, vm => vm.Overlap)
                .With(v => v.MinValue, vm => vm.OverlapMinValue)
                .With(v => v.MaxValue, vm => vm.OverlapMaxValue)
                .With(v => v.Step, vm => vm.OverlapStep)
                .With(v => v.Unit, vm => vm.Unit)
                .With(v => v.Decimal, vm => vm.Decimal);
            // The weeding spacing field is enabled only while AddWeedingBox is true, the same
            // value the checkbox is bound to.
            numericUpDownWeedingSpacing.Bind(set)
                .With(v => v.Value, vm => vm.WeedingSpacing)
                .With(v => v.MinValue, vm => vm.WeedingSpacingMinValue)
                .With(v => v.MaxValue, vm => vm.WeedingSpacingMaxValue)
                .With(v => v.Step, vm => vm.WeedingSpacingStep)
                .With(v => v.Unit, vm => vm.Unit)
                .With(v => v.Decimal, vm => vm.Decimal)
                .With(v => v.Enabled, vm => vm.AddWeedingBox);
            // None of the bindings above are active until Apply runs.
            set.Apply();
            // A new name renames the tiles.
            textFileName.Changed += (sender, e) => tileCollection.ReloadData();
        }

        // The tiles made, each in a TilingSettingCollectionItemView.
        class TileDataSource : NSCollectionViewDataSource
        {
            readonly TilingSettingDialogViewModel viewModel;

            public TileDataSource(TilingSettingDialogViewModel viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// The count is read fresh on each call, so a reload after the collection changes shows
            /// the new number of tiles.
            /// </summary>
            public override nint GetNumberofItems(NSCollectionView collectionView, nint section) => viewModel.TiledFCMCollection.Count;

            public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
            {
                // An item must be registered under the class's name for MakeItem to return a
                // TilingSettingCollectionItemView; otherwise the cast fails.
                var item = (TilingSettingCollectionItemView)collectionView.MakeItem(nameof(TilingSettingCollectionItemView), indexPath);
                // The index path's item number picks the tile; the cast to int is needed for the
                // list indexer.
                item.SetTileContent(viewModel.TiledFCMCollection[(int)indexPath.Item]);
                return item;
            }
        }

        [Outlet]
        NSTextField textFileName { get; set; }

        [Outlet]
        NSPopUpButton popupTilingSize { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownOverlap { get; set; }

        [Outlet]
        NSButton checkBoxWeedingBox { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownWeedingSpacing { get; set; }

        [Outlet]
        NSCollectionView tileCollection { get; set; }

        [Outlet]
        NSView buttonArea { get; set; }
    }
}
