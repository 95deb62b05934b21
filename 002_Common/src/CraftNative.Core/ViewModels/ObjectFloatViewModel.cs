/*
 * Holds the view model of an object shown in a floating window; the closing-window command, built
 * once on first access, docks that object back by calling its DockWindow.
 */
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.ViewModels
{
	public class ObjectFloatViewModel : MvxViewModel
	{
		public ObjectViewModel FloatedObjectViewModel { get; set; }
		
		public ObjectFloatViewModel (ObjectViewModel vm)
		{
			this.FloatedObjectViewModel = vm;
		}
		
		private PropertyBindableCommand closingWindowCommand;
		public PropertyBindableCommand ClosingWindowCommand {
			get
			{
				return 
					closingWindowCommand ??
						(closingWindowCommand = new PropertyBindableCommand(() => this.FloatedObjectViewModel.DockWindow () ));
			}
		}

	}
}
