using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.ViewModels
{
    // The layer panel of the control area: the rows and commands of the canvas's layer tree.
    public class LayerViewModel : MvxViewModel
    {
        public LayerViewModel(CanvasViewModel canvasViewModel)
        {
            CanvasViewModel = canvasViewModel;
        }

        public CanvasViewModel CanvasViewModel { get; }
    }
}
