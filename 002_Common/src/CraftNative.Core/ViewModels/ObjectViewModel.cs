/*
 * Categories are loaded once, in the constructor. Each gets an icon, and each of its contents gets
 * an SVG tag built up front plus press and drop actions. Both actions call Place, which parses the
 * SVG into shapes, adds and groups them on the main canvas, and moves the group's centre to the
 * target point. Categories without a licence stay listed but ignore presses and drops and can't be
 * selected.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Core.ViewModels
{
    // The object panel: the categories of shape contents; pressing a content puts it on the canvas.
    public class ObjectViewModel : DockFloatViewModelBase
    {
        readonly CanvasViewModel canvasViewModel;
        ObjectCategory selectedCategory;

        public ObjectViewModel(IDockFloatWindowService floatWindowService, CanvasViewModel canvasViewModel)
            : base(floatWindowService, 270)
        {
            this.canvasViewModel = canvasViewModel;
            ObjectCategoryCollection = new ObservableCollection<ObjectCategory>(ContentsLoader.LoadObjectCategories());
            var images = CDI.Resolve<IImagePathService>();
            foreach (var category in ObjectCategoryCollection)
            {
                // The categories' icons are in the order of MajorShapeTypes from ShapeBasic on.
                category.Icon = images.GetImagePath(ImageResourceTypes.ShapeBasic + (int)category.Type);
                // Every category is enabled; the licence is checked only when a content is used.
                category.IsItemEnabled = true;
                // A category's contents need its licence.
                foreach (var data in category.SubCategories.SelectMany(subCategory => subCategory.ObjectDatas))
                {
                    // Built once and captured by both actions. IsActivated is read when the
                    // content is used, so a later change of licence takes effect.
                    var svg = data.CreateSVGTag(category.Type);
                    data.PressedAction = () =>
                    {
                        if (category.IsActivated) Place(svg, null, null);
                    };
                    data.DroppedAction = (x, y) =>
                    {
                        if (category.IsActivated) Place(svg, x, y);
                    };
                }
            }
            // First throws if no categories load. Setting the field directly skips the setter's
            // licence check, so the first category starts selected even without one.
            selectedCategory = ObjectCategoryCollection.First();
        }

        public ObservableCollection<ObjectCategory> ObjectCategoryCollection { get; }

        public ObjectCategory SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                if (value == null || !value.IsActivated || value == selectedCategory) return;
                selectedCategory = value;
                RaisePropertyChanged(() => SelectedCategory);
            }
        }

        protected override MvxViewModel FloatedViewModel => this;

        // Puts the content's shapes, grouped when several, at the view's point (else in the middle of the canvas's view) as one undo step.
        void Place(string svg, double? x, double? y)
        {
            var manager = canvasViewModel.CanvasManager;
            var freeForms = SvgParser.ParseXml(svg).CreateFreeForms();
            // The SVG is parsed before this check. With no canvas manager or no shapes, nothing is
            // changed.
            if (manager == null || freeForms.Count == 0) return;
            // Ends any running text edit before shapes are added.
            manager.TextObjectCanvasManager.EndTextEdit();
            using (new HistoryProhibitManager(manager.HistoryManager))
            {
                manager.SCObjectImpl.AddFreeFormToCanvas(freeForms.ToArray(), null, true);
                manager.SCObjectImpl.Group();
                var view = manager.CanvasManager.ViewSize;
                // A missing x or y falls back to the view's centre: an 800 by 600 view gives (400,
                // 300) before conversion to canvas coordinates.
                var center = manager.CanvasManager.ViewToCanvas(x ?? view.Width / 2, y ?? view.Height / 2);
                var bounds = manager.SelectionImpl.Bounds.Center;
                // Moves by target minus bounds centre: a target of (100, 100) and a centre of (40,
                // 70) move the group by (60, 30) pixels.
                manager.SCObjectImpl.MoveBy(center.X - bounds.X, center.Y - bounds.Y, Unit.PX);
            }
            // Recorded only after the prohibiting scope is disposed.
            manager.HistoryManager.Record();
        }
    }
}
