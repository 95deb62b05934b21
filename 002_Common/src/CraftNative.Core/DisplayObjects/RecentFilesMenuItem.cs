/*
 * A menu entry for the recent-files list. The constructor with arguments builds a clickable item,
 * enabled by default; the one without arguments builds a disabled separator with no command and an
 * empty name.
 */
using System;
using System.Windows.Input;

namespace CraftNative.Core.DisplayObjects
{
	public class RecentFilesMenuItem
	{
		public ICommand Command { get; set; }
		public string DisplayName { get; set; }
		public string ToolTip { get; set; }
		public Boolean IsSeparator { get; set; }
		public Boolean IsEnabled { get; set; }

		public RecentFilesMenuItem(string name, string toolTip, ICommand command, bool isEnabled = true)
        {
			DisplayName = name;
			ToolTip = toolTip;
			Command = command;
			IsSeparator = false;
			IsEnabled = isEnabled;
        }

		public RecentFilesMenuItem()
		{
			DisplayName = "";
			ToolTip = null;
			Command = null;
			IsSeparator = true;
			IsEnabled = false;
		}
	}
}
