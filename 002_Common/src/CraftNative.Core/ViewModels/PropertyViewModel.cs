/*
 * Backs the property panel. PropertyViewModelBase reads the line attribute shared by the selected
 * non-image paths and sets it through the canvas's object layer. TextObjectFunc reads and sets the
 * font and style of the selected text or, when no text is selected, of the text tool. Both read
 * the selection from CanvasViewModel on every get instead of caching it. The base re-raises all
 * its properties whenever the canvas view model reports a change, so bindings follow each canvas
 * change. PropertyViewModel only hands the base instance to its view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BCL.Core.DisplayObject;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Figure.LineProperty;
using SkiaSharp;

namespace CraftNative.Core.ViewModels
{
    // The properties of the selected objects: their line attribute, line patterns and fonts.
    public class PropertyViewModelBase : MvxViewModel
    {
        readonly CanvasViewModel canvasViewModel;
        List<LinePatternDisplayInfo> linePatternDisplayInfoCollection;

        public PropertyViewModelBase(CanvasViewModel canvasViewModel)
        {
            this.canvasViewModel = canvasViewModel;
            TextObjectFunc = new TextObjectFunc(canvasViewModel);
            LineAttributeDisplayInfoCollection = LineAttributeDisplayObjects.CreateActivatedCollection();
            // Setting a type needs at least one non-image path in the selection, and PERFORATION
            // also needs the perforating licence; both checks read the selection and licence at
            // the time they are asked.
            SetLineAttributeCommand = canvasViewModel.CreateCommand<CutDrawType>(
                type => canvasViewModel.CanvasManager.SCObjectImpl.SetCutDraw(type),
                type => LineFreeForms.Any() && (type != CutDrawType.PERFORATION || CanvasAccessUtil.ActivatedPerforating));
            // Every getter here reads the canvas live, so one blanket refresh on any canvas change
            // is enough to update all bindings; this handler is not removed anywhere in this
            // class.
            canvasViewModel.PropertyChanged += (sender, e) => RaiseAllPropertiesChanged();
        }

        // The selected paths, in groups too.
        IEnumerable<IFreeForm> LineFreeForms
        {
            get
            {
                var tree = canvasViewModel.LayerTreeCollection;
                // Each selected item is expanded through the layer tree into its paths, so a
                // selected group adds every path inside it, and image paths are then dropped: a
                // group of two paths and an image gives two paths.
                return canvasViewModel.CanvasManager.SelectionImpl.SelectedItems.SelectMany(tree.FreeForms).Where(f => !f.IsImage);
            }
        }

        public PropertyBindableCommand<CutDrawType> SetLineAttributeCommand { get; }

        public ObservableCollection<PropertyDisplayObject<CutDrawType>> LineAttributeDisplayInfoCollection { get; private set; }

        // The line attribute of the selected paths when they share one.
        public PropertyDisplayObject<CutDrawType> SelectedLineAttribute
        {
            get
            {
                // Before the canvas manager exists there is no selection to read, so the picker
                // shows no choice.
                if (canvasViewModel.CanvasManager == null) return null;
                // One distinct type means every selected path agrees and its display object is
                // shown; none (nothing selected) or several (a cut path with a draw path) give
                // null.
                var types = LineFreeForms.Select(f => f.LineProp.CutDraw).Distinct().ToList();
                return types.Count == 1 ? LineAttributeDisplayInfoCollection.GetDisplayObject(types[0]) : null;
            }
            set
            {
                // A null choice, as a cleared picker may send, changes nothing; any other choice
                // goes through the same command the panel binds to.
                if (value != null) SetLineAttributeCommand.Execute(value.ModelValue);
            }
        }

        /// <summary>
        /// Because SelectedLineAttribute is null for mixed selections, pierce spacing shows only
        /// when every selected path is PERFORATION and the licence allows it.
        /// </summary>
        public bool PierceSpacingIsVisible => CanvasAccessUtil.ActivatedPerforating && SelectedLineAttribute?.ModelValue == CutDrawType.PERFORATION;

        // The attributes offered follow the licences.
        public void UpdateLineAttributeCollection()
        {
            // The collection is replaced, not edited, so both properties are raised: the list for
            // the picker, and the selected attribute because it is looked up in that list.
            LineAttributeDisplayInfoCollection = LineAttributeDisplayObjects.CreateActivatedCollection();
            RaisePropertyChanged(() => LineAttributeDisplayInfoCollection);
            RaisePropertyChanged(() => SelectedLineAttribute);
        }

        public List<LinePatternDisplayInfo> LinePatternDisplayInfoCollection
        {
            // Loaded from the line pattern service on first read and kept for the rest of this
            // view model's life.
            get { return linePatternDisplayInfoCollection ?? (linePatternDisplayInfoCollection = CDI.Resolve<ILinePatternService>().GetLinePatternDisplayInfoList()); }
        }

        public TextObjectFunc TextObjectFunc { get; }
    }

    // The fonts of the text tools.
    public class TextObjectFunc
    {
        readonly CanvasViewModel canvasViewModel;

        public TextObjectFunc(CanvasViewModel canvasViewModel)
        {
            this.canvasViewModel = canvasViewModel;
        }

        public List<FontDisplayInfo> FontCollection => FontManager.Fonts;

        /// <summary>
        /// The first selected item that is a text figure; items that are not free forms, or not
        /// text, are skipped, and the result is null with no canvas manager or no text selected.
        /// </summary>
        ScanCanvas.Figure.SCFigure SelectedText => canvasViewModel.CanvasManager?.SelectionImpl.SelectedItems.Select(o => o.AsFreeForm()?.Figure).FirstOrDefault(f => f != null && f.IsText);

        // The font of the selected text, else the one new text takes; a font chosen is both.
        public FontDisplayInfo SelectedTextFont
        {
            get
            {
                // Falls back from the selected text's font to the text tool's current font, then
                // to the default Mac font name; the result is null when that name is not in the
                // font list.
                var name = SelectedText?.FontName ?? canvasViewModel.CanvasManager?.TextObjectCanvasManager.FontName ?? Global.MacDefaultFontName;
                return FontCollection.FirstOrDefault(f => f.DisplayName == name);
            }
            set
            {
                // Choosing a font passes no style, and SetFont also stores the name on the text
                // tool, so text created later takes it too.
                SetFont(value.DisplayName, null, GoogleAnalyticsConsts.GAAction_Font);
            }
        }

        // The style of the selected text in its font.
        public FontDisplayInfo SelectedTextFontStyle
        {
            get { return TextFontStyleCollection.FirstOrDefault(s => s.DisplayName == SelectedText?.FontStyle); }
            // Keeps the current font and changes only its style, so SelectedTextFont must resolve
            // to a font here.
            set { SetFont(SelectedTextFont.DisplayName, value.DisplayName, GoogleAnalyticsConsts.GAAction_Style); }
        }

        void SetFont(string fontName, string fontStyle, string action)
        {
            // Storing the name on the text tool first makes new text use it; then font and style
            // are applied to the selected objects and the change is tracked under the Properties
            // category with the given action.
            canvasViewModel.CanvasManager.TextObjectCanvasManager.FontName = fontName;
            canvasViewModel.CanvasManager.SCObjectImpl.SetFont(fontName, fontStyle);
            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Properties, action);
        }

        // The styles the selected font comes in.
        public List<FontDisplayInfo> TextFontStyleCollection
        {
            get
            {
                var font = SelectedTextFont;
                if (font == null) return new List<FontDisplayInfo>();
                // The style set SkiaSharp returns is disposed once each style name has been copied
                // into a new display object; a family with Regular and Bold gives two entries,
                // from indices 0 and 1.
                using (var styles = SKFontManager.Default.GetFontStyles(font.DisplayName))
                {
                    return Enumerable.Range(0, styles.Count).Select(i => new FontDisplayInfo(styles.GetStyleName(i))).ToList();
                }
            }
        }
    }

    // The property panel of the control area, on the main window's property settings.
    public class PropertyViewModel : MvxViewModel
    {
        public PropertyViewModel(PropertyViewModelBase propertyViewModelInstance)
        {
            PropertyViewModelInstance = propertyViewModelInstance;
        }

        public PropertyViewModelBase PropertyViewModelInstance { get; }
    }
}
