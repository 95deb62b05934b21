/*
 * Fills and restyles the property panel's NSPopUpButtons from view model collections: line
 * patterns drawn as images, line attributes with icons, path-fitting options as icons with their
 * names kept in tooltips, fonts shown in their own typefaces, and font styles. Each Make method
 * clears the button before adding items, so repeated calls rebuild the list rather than append to
 * it. PopupMenuDelegate passes a popup menu's open and close events to a callback together with
 * the button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AppKit;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Services;
using BCL.Core.DisplayObject;
using ScanCanvas.Figure.LineProperty;
using Foundation;
using CoreText;
using CoreGraphics;

namespace CraftNative.Mac.Utils
{
    public static class PropertyViewUtil
    {
        /// <summary>
        /// Placeholder title appended as one extra last item while nothing is selected.
        /// </summary>
        const string noSelection = "  ";
        const int fontSize = 12;
        const int maxWidth = 1000;

        /// <summary>
        /// Keeps at most one placeholder, at index originalListCount. With 3 real items, a null
        /// selection appends the placeholder as item 4, and a later non-null selection removes
        /// index 3; repeated calls in the same state change nothing.
        /// </summary>
        public static void ManageNoselectionItem(object selection, int originalListCount, NSPopUpButton list)
        {
            if (selection is not null)
            {
                if (list.ItemCount > originalListCount)
                {
                    list.RemoveItem(originalListCount);
                }
            }
            else
            {
                if (list.ItemCount == originalListCount)
                {
                    list.AddItem(noSelection);
                }
            }
        }

        /// <summary>
        /// 点線リストを作成。
        /// </summary>
        /// <param name="popupButton"></param>
        /// <param name="pvmb"></param>
        /// <param name="width"></param>
        public static void MakeLinePatternList(NSPopUpButton popupButton, PropertyViewModelBase pvmb, double width)
        {
            popupButton.RemoveAllItems();
            // Null patterns and any pattern that is not an nfloat array are skipped, so menu
            // indexes follow the filtered list and can differ from collection indexes.
            foreach (var item in pvmb.LinePatternDisplayInfoCollection.Select(i => i.DashPattern).Where(i => i != null).OfType<nfloat[]>().ToArray())
            {
                // Each item carries only an image of the dash pattern drawn at the given width,
                // with an empty title.
                var menu = new NSMenuItem("");
                menu.Image = LinePatternService.DrawLinePatternToImage(item, width);
                popupButton.Menu.AddItem(menu);
            }
        }

        public static void MakeLineAttributeList(NSPopUpButton popupButton, PropertyViewModelBase pvmb)
        {
            popupButton.RemoveAllItems();
            // The explicit loop variable type casts each element, so an element of any other type
            // throws InvalidCastException.
            foreach (PropertyDisplayObject<CutDrawType> item in pvmb.LineAttributeDisplayInfoCollection)
            {
                var menu = new NSMenuItem(item.DisplayName);
                menu.Image = NSImage.ImageNamed(item.ImagePath);
                popupButton.Menu.AddItem(menu);
            }
        }

        /// <summary>
        /// パス合わせリストを作成。
        /// </summary>
        /// <param name="popupButton"></param>
        public static void MakePathFittingList<T>(NSPopUpButton popupButton, IList<PropertyDisplayObject<T>> list)
        {
            popupButton.RemoveAllItems();
            foreach (var item in list)
            {
                var menu = new NSMenuItem("");
                // The image name gets ic_s_text in place of ic_text; for example,
                // ic_text_align_horizontal_left becomes ic_s_text_align_horizontal_left. The
                // display name goes into the tooltip with an empty title, and
                // ApplyPathFittingMenuItemStyle moves it between the two.
                menu.Image = NSImage.ImageNamed(item.ImagePath.Replace("ic_text", "ic_s_text"));
                menu.ToolTip = item.DisplayName;
                popupButton.Menu.AddItem(menu);
            }
        }

        /// <summary>
        /// フォントリストを作成。
        /// </summary>
        /// <param name="popupButton"></param>
        public static void MakeFontList(NSPopUpButton popupButton, PropertyViewModelBase pvmb)
        {
            popupButton.RemoveAllItems();
            foreach (var item in pvmb.TextObjectFunc.FontCollection)
            {
                var menu = new NSMenuItem();
                // A separator replaces the new item with the shared separator item; any other
                // entry shows its name drawn in that font when the font can be loaded.
                if (item.IsSeparator)
                {
                    menu = NSMenuItem.SeparatorItem;
                }
                else
                {
                    menu.Title = item.DisplayName;
                    menu.AttributedTitle = getAttributedString(item.DisplayName, true);
                }
                popupButton.Menu.AddItem(menu);
            }
        }

        /// <summary>
        /// フォントリストを作成。
        /// </summary>
        /// <param name="popupButton"></param>
        public static void MakeFontList(NSPopUpButton popupButton, List<FontDisplayInfo> fonts)
        {
            popupButton.RemoveAllItems();
            foreach (var item in fonts)
            {
                var menu = new NSMenuItem();
                if (item.IsSeparator)
                {
                    menu = NSMenuItem.SeparatorItem;
                }
                else
                {
                    menu.Title = item.DisplayName;
                    menu.AttributedTitle = getAttributedString(item.DisplayName, true);
                }
                popupButton.Menu.AddItem(menu);
            }
        }

        /// <summary>
        /// フォントスタイルリストを作成。
        /// </summary>
        /// <param name="popupButton"></param>
        public static void MakeStyleList(NSPopUpButton popupButton, PropertyViewModelBase pvmb)
        {
            popupButton.RemoveAllItems();
            // The button has already been cleared, so it stays empty for a null or separator font.
            if (!IsValidFont(pvmb.TextObjectFunc.SelectedTextFont)) return;

            popupButton.AddItems(pvmb.TextObjectFunc.TextFontStyleCollection.Select(item => item.DisplayName).ToArray());
        }

        /// <summary>
        /// アイテム検証。
        /// </summary>
        /// <param name="info"></param>
        public static bool IsValidFont(FontDisplayInfo info)
        {
            // info nullはなし use NSMenuItem.SeparatorItemのパターン。
            if (info is null) return false;
            // IsSeparatorあり use System.Windows.Forms.ToolStripSeparatorのパターン。
            if (info.IsSeparator) return false;
            return true;
        }

        /// <summary>
        /// フォントリスト各アイテムにフォントを適用。
        /// </summary>
        /// <param name="popUpButton"></param>
        public static void ApplyFontMenuItemStyle(NSPopUpButton popUpButton, bool needFont)
        {
            // Only the selected item is restyled; with needFont false, its title uses the user
            // font at size 12.
            if (popUpButton.SelectedItem is null) return;
            if (popUpButton.SelectedItem.IsSeparatorItem) return;
            popUpButton.SelectedItem.AttributedTitle = getAttributedString(popUpButton.SelectedItem.Title, needFont);
        }

        /// <summary>
        /// パス合わせリスト各アイテムにツールチップを適用。
        /// </summary>
        /// <param name="popUpButton"></param>
        public static void ApplyPathFittingMenuItemStyle(NSPopUpButton popUpButton, bool needDetail)
        {
            // Returns when nothing is selected, although the loop below changes every item.
            if (popUpButton.SelectedItem is null) return;
            foreach (var item in popUpButton.Menu.Items)
            {
                // With needDetail true, the tooltip text becomes the title and the tooltip is
                // cleared. Otherwise the title is saved into an empty tooltip and then cleared.
                // Calling with true and then false restores icon-only items with their names in
                // tooltips.
                if (needDetail)
                {
                    if (!string.IsNullOrEmpty(item.ToolTip))
                    {
                        item.Title = item.ToolTip;
                    }
                    item.ToolTip = "";
                }
                else
                {
                    if (string.IsNullOrEmpty(item.ToolTip))
                    {
                        item.ToolTip = item.Title;
                    }
                    item.Title = "";
                }
            }
        }

        private static NSAttributedString getAttributedString(string title, bool needFont)
        {
            // The title is used as a font name. The user font is used instead when needFont is
            // false, no font has that name, or the font is symbolic.
            var font = NSFont.FromFontName(title, fontSize);
            if (!needFont || font is null || shouldUseDefualtFont(title))
            {
                font = NSFont.UserFontOfSize(fontSize);
            }
            var attributedString = new NSMutableAttributedString(title);

            var paragraphStyle = new NSMutableParagraphStyle();
            // Long names are cut off with an ellipsis at the end instead of wrapping.
            paragraphStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
            // title.Length counts UTF-16 units, the same unit NSRange uses for the string, so both
            // attributes cover the whole title.
            var range = new NSRange(0, title.Length);

            attributedString.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle, range);
            attributedString.AddAttribute(NSStringAttributeKey.Font, font, range);

            return attributedString;
        }

        // フォントだけ特殊なので応急処置で。
        static bool shouldUseDefualtFont(string title)
        {
            // Reached only when NSFont found a font with this name and needFont is true. It
            // returns true only for the Symbolic stylistic class, so such fonts list their names
            // in the user font instead of their own glyphs.
            var stylisticClass = new CTFont(title, 0).GetTraits().StylisticClass;
            var suitableFontStyle = CTFontStylisticClass.Symbolic;
            return stylisticClass == suitableFontStyle;
        }
    }

    /// <summary>
    /// Passes a popup's menu open and close events to the callback along with the popup it was
    /// built for; a null callback is skipped, and the highlight override does nothing.
    /// </summary>
    public class PopupMenuDelegate : NSMenuDelegate
    {
        private NSPopUpButton popup;
        private Action<NSPopUpButton, bool> OnMenuOpenStateChanged;

        public PopupMenuDelegate(NSPopUpButton popUpButton, Action<NSPopUpButton, bool> func) : base()
        {
            popup = popUpButton;
            OnMenuOpenStateChanged = func;
        }

        /// <summary>
        /// メニューの要素をハイライト表示した時。
        /// </summary>
        /// <param name="menu">メニュー</param>
        /// <param name="item">ハイライト要素。</param>
        public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {
        }

        /// <summary>
        /// メニューの表示を開始した時。
        /// </summary>
        /// <param name="menu"></param>
        public override void MenuWillOpen(NSMenu menu)
        {
            OnMenuOpenStateChanged?.Invoke(popup, true);
        }

        /// <summary>
        /// メニューが閉じられ、エントリを処理した後。
        /// </summary>
        /// <param name="menu"></param>
        public override void MenuDidClose(NSMenu menu)
        {
            OnMenuOpenStateChanged?.Invoke(popup, false);
        }
    }
}
