/*
 * Keeps three pop-up menus and the property view model in step by hand rather than through
 * bindings. Each menu's Activated handler writes the picked item back by index. Update rebuilds
 * and reselects all menus whenever the property view model reports any change. Only the enabled
 * state of the line attribute menu goes through an MvvmCross binding.
 */
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    // The property panel: the line attribute of the selected lines (blank when they differ), and the font of the selected text.
    [Register("PropertyViewController")]
    public class PropertyViewController : ViewControllerBase
    {
        public PropertyViewController() : base("PropertyView", NSBundle.MainBundle)
        {
        }

        public new PropertyViewModel ViewModel
        {
            get => (PropertyViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        PropertyViewModelBase Properties => ViewModel.PropertyViewModelInstance;

        public override string Title => CraftNative.Resources.Strings.Resources.TITLE_PROPERTY;

        [Outlet]
        NSPopUpButton popupLineAttribute { get; set; }

        [Outlet]
        NSPopUpButton popupFont { get; set; }

        [Outlet]
        NSPopUpButton popupFontStyle { get; set; }

        protected override void InitializeViews()
        {
            PropertyViewUtil.MakeFontList(popupFont, Properties);
            popupLineAttribute.Activated += (sender, e) =>
            {
                var types = Properties.LineAttributeDisplayInfoCollection;
                // When the selected lines differ, Update selects index Count, past the attribute
                // list; picking an item at or beyond Count changes nothing.
                if (popupLineAttribute.IndexOfSelectedItem < types.Count)
                {
                    Properties.SelectedLineAttribute = types[(int)popupLineAttribute.IndexOfSelectedItem];
                }
            };
            // Font and style are taken by index, which relies on the menus listing FontCollection
            // and TextFontStyleCollection in the same order.
            popupFont.Activated += (sender, e) => Properties.TextObjectFunc.SelectedTextFont = Properties.TextObjectFunc.FontCollection[(int)popupFont.IndexOfSelectedItem];
            popupFontStyle.Activated += (sender, e) => Properties.TextObjectFunc.SelectedTextFontStyle = Properties.TextObjectFunc.TextFontStyleCollection[(int)popupFontStyle.IndexOfSelectedItem];
            Properties.PropertyChanged += (sender, e) => Update();
            Update();
        }

        void Update()
        {
            var types = Properties.LineAttributeDisplayInfoCollection;
            var selected = Properties.SelectedLineAttribute;
            // The items are rebuilt before anything is selected, because SelectItem picks by index
            // or title among the new items.
            PropertyViewUtil.MakeLineAttributeList(popupLineAttribute, Properties);
            PropertyViewUtil.ManageNoselectionItem(selected, types.Count, popupLineAttribute);
            // Null selects the item at index Count, for example index 4 when there are four
            // attributes.
            popupLineAttribute.SelectItem(selected == null ? types.Count : types.IndexOf(selected));
            popupFont.SelectItem(Properties.TextObjectFunc.FontCollection.IndexOf(Properties.TextObjectFunc.SelectedTextFont));
            PropertyViewUtil.MakeStyleList(popupFontStyle, Properties);
            // The style is picked by its display name, and when no style is selected null is
            // passed.
            popupFontStyle.SelectItem(Properties.TextObjectFunc.SelectedTextFontStyle?.DisplayName);
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<PropertyViewController, PropertyViewModel>();
            set.Bind(popupLineAttribute).For(v => v.Enabled).To(vm => vm.PropertyViewModelInstance.SetLineAttributeCommand.Executable);
            set.Apply();
        }
    }
}
