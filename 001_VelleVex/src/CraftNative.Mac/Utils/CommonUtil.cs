/*
 * Helpers for macOS views: OS version checks, turning a tree of context-menu items into nested
 * NSMenus, and breaking a string into lines that fit a width in a given font. Wrapping is done by
 * a lazy word splitter that takes a measuring callback, and SimpleWordWrap joins its lines with
 * newlines.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BCL.Core.Interface;

namespace CraftNative.Mac.Utils
{
    public static class CommonUtil
    {
        /// <summary>
        /// True on 10.13 and on every later version, including 10.13 itself.
        /// </summary>
        public static bool IsAfterHighSierra
        {
            get { return NSProcessInfo.ProcessInfo.IsOperatingSystemAtLeastVersion(new NSOperatingSystemVersion(10, 13, 0)); }
        }

        /// <summary>
        /// True only for 10.12, with any patch level.
        /// </summary>
        public static bool IsSierra
        {
            get
            {
                var version = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
                return (version.Major == 10) && (version.Minor == 12);
            }
        }

        /// <summary>
        /// RealizeControlProperty.BindAction操作のNSMenu版。
        /// </summary>
        /// <param name="list">コンテキストメニュー情報を含んだリスト。</param>
        /// <param name="parent">親NSMenu。再帰で子要素の親としても使用する。</param>
        /// <param name="target">それぞれのメニューコマンドに引き渡す何らかの値。MvxLeaveBindingをするために必要。</param>
        public static void MakeMenuListFromList(ObservableCollection<IContextMenuItemContext> list, NSMenu parent, object target = null)
        {
            foreach (var item in list)
            {
                NSMenuItem menu = null;
                if (item.IsSeparator)
                {
                    menu = NSMenuItem.SeparatorItem;
                    parent.AddItem(menu);
                    continue;
                }
                menu = new NSMenuItem(item.DisplayName);
                // Items with children become submenus built by a recursive call with the same
                // target and get no handler of their own. Leaf items get a handler and a check
                // state only if CanExecute(target) is true while the menu is being built;
                // otherwise they are added with neither.
                if (item.Children.Count > 0)
                {
                    menu.Submenu = new NSMenu();
                    CommonUtil.MakeMenuListFromList(item.Children, menu.Submenu, target);
                }
                else if (item.Command.CanExecute(target))
                {
                    // 関数を登録。このときに発火をハンドルしている。
                    menu.Activated += (object sender, EventArgs e) =>
                    {
                        // Each foreach iteration has its own item variable, so each handler runs
                        // the command of its own item.
                        item.Command.Execute(target);
                    };
                    menu.State = item.IsChecked ? NSCellStateValue.On : NSCellStateValue.Off;
                }
                parent.AddItem(menu);
            }
        }

        /// <summary>
        /// Splits str lazily. It first cuts back to the last space until check accepts the line; if
        /// a single word still fails, it drops characters from the end one at a time, keeping at
        /// least one. The remainder is trimmed and the loop repeats until nothing is left. Example
        /// with a 7-character limit: "aaa bbb ccc" fails, is cut at the space at index 7 to "aaa
        /// bbb", which fits, and then "ccc" follows. An empty str yields no lines.
        /// </summary>
        private static IEnumerable<string> WordWrap(string str, Func<string, bool> check)
        {
            var line = str;
            while (str.Length > 0)
            {
                int lineLength = str.Length;
                while (!check(line) && line.Contains(" ")) // 幅に収まらず、空白が残っている間
                {
                    lineLength = str.LastIndexOf(" ", lineLength - 1, StringComparison.Ordinal);
                    line = str.Substring(0, lineLength);
                }

                while (line.Length > 1 && !check(line))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                yield return line;

                str = str.Substring(line.Length).Trim();
                line = str;
            }
        }

        /// <summary>
        /// Measures the unconstrained size of str set in font and accepts it when the width is at
        /// most width.
        /// </summary>
        private static bool CheckWidth(string str, NSFont font, double width)
        {
            var stringToTest = new NSMutableAttributedString(str);
            stringToTest.AddAttribute(
                NSStringAttributeKey.Font,
                font,
                new NSRange(0, stringToTest.Length));

            return stringToTest.Size.Width <= width;
        }

        /// <summary>
        /// 最初の空白の位置でワードラップ。
        /// NSTextFieldCellで発生する指定バグに対処。
        /// </summary>
        /// <returns>The word wrap.</returns>
        /// <param name="str">String.</param>
        /// <param name="font">Font.</param>
        /// <param name="width">Width.</param>
        public static NSString SimpleWordWrap(string str, NSFont font, double width)
        {
            var splitted = WordWrap(str, (line) => CheckWidth(line, font, width));

            var sb = new NSMutableString();
            // Every line except the last is followed by a newline. The lazy sequence is enumerated
            // again for LastOrDefault, so wrapping and measuring run twice.
            var list = splitted.SkipLast(1);
            foreach (var item in list)
            {
                sb.Append(new NSString(item));
                sb.Append(new NSString(Environment.NewLine));
            }
            // An empty input yields no lines, so LastOrDefault is null and an empty NSString is
            // returned.
            sb.Append(new NSString(splitted.LastOrDefault() ?? string.Empty));
            return sb;
        }
    }
}
