/*
 * Menu item whose EnumString property is set by key-value coding under the exported name. GetEnum
 * converts that string to a MainMenuTypes value.
 */
using System;
using System.Drawing;
using AppKit;
using Foundation;
using ObjCRuntime;
using PointF = CoreGraphics.CGPoint;
using CraftNative.Mac;
using CraftNative.Mac.Utils;

namespace CraftNative.Mac.Views.Cell
{
    [Register("MainMenuItemView")]
    public class MainMenuItemView : NSMenuItem
    {
		string enumString;

        public MainMenuItemView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MainMenuItemView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

		[Export("EnumString")]
		public string EnumString
		{
			get { return enumString; }
			set
			{
				enumString = value;
			}
		}

        /// <summary>
        /// Parsing is case-sensitive. Null, empty or unknown strings give No_Menu. A numeric string
        /// such as "3" parses to the value 3, whether or not a member defines it.
        /// </summary>
        public MainMenuUtils.MainMenuTypes GetEnum()
        {
            if(Enum.TryParse<MainMenuUtils.MainMenuTypes>(enumString, out MainMenuUtils.MainMenuTypes menu))
            {
                return menu;
            }
            return MainMenuUtils.MainMenuTypes.No_Menu;
        }
    }
}
