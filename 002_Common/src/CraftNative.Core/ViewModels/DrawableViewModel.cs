using System;
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Core.ViewModels
{
    // A view model with a canvas: its view, once loaded, makes the canvas's manager through AddNewManager.
    public abstract class DrawableViewModel : MvxViewModel
    {
        public enum ManagerType
        {
            // The design canvas, with its mat, grid and ruler.
            Main,
            // A bare canvas for previews.
            Empty,
        }

        public event Action OnViewLoaded;

        public event Action OnManagerInitialized;

        public Manager Manager { get; private set; }

        PropertyBindableCommand viewLoadedCommand;
        public PropertyBindableCommand ViewLoadedCommand
        {
            get { return viewLoadedCommand ?? (viewLoadedCommand = new PropertyBindableCommand(() => OnViewLoaded?.Invoke())); }
        }

        public Manager AddNewManager(ICanvasCreator creator, DependencyInjectionService diService, UnitVec2 canvasSize, ManagerType managerType, double? selectorSize)
        {
            Manager = new Manager(creator, diService, canvasSize, selectorSize);
            if (managerType == ManagerType.Empty)
            {
                var canvas = Manager.CanvasManager;
                canvas.MatVisible = canvas.GridVisible = canvas.RulerVisible = false;
            }
            InitializeManager();
            OnManagerInitialized?.Invoke();
            return Manager;
        }

        // Hooks the new manager up before the others hear of it.
        protected virtual void InitializeManager()
        {
        }
    }
}
