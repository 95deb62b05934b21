/*
 * Splits the design on the canvas into a grid of tiles and exports each tile as an FCM file, using
 * a TileSetting to hold the options. Callers set size, file name, overlap and weeding options
 * through the properties. They then call GetTiledFCMFiles to cut each tile into FCM data with a
 * preview image, can draw the layout with GetTilingThumbnail, and pass the resulting tuple to
 * ExportTilingFiles. TileSetting.GetTilingCount gives the grid: Item1 and Item2 bound the nested
 * loops, and Item3 is a rectangle whose size and top-left position the tiles. Both canvas methods
 * make temporary edits and then cancel history.
 */
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Services;
using CraftNative.Resources.Strings;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Fcmx;
using ScanCanvas.Geometry;
using UnitConverter = ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Structures;
using ScanCanvas.Tiling;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScanCanvas.Canvas;

namespace CraftNative.Core.Models
{
    /// <summary>
    /// タイリング設定管理クラス
    /// </summary>
    public class TilingSettingManager
    {
        /// <summary>
        /// タイリング情報
        /// </summary>
        TileSetting TileSetting { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TilingSettingManager()
        {
            // Each manager owns its own TileSetting, and every property below forwards to it.
            TileSetting = new TileSetting();
        }

        #region プロパティ

        /// <summary>
        /// タイリングサイズ
        /// </summary>
        public CanvasAreaType? TilingSize
        {
            get
            {
                // Maps the stored mat type back to an area type; the result is nullable, so an
                // unmapped mat type is possible.
                return CanvasAreaSizeManager.Instance.GetAreaTypeFromCanvasType(this.TileSetting.TilingSize);
            }
            set
            {
                // The size is always converted with Portrait direction, and value.Value means a
                // null assignment throws InvalidOperationException.
                TileSetting.TilingSize = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(value.Value, CanvasAreaDirection.Portrait);
            }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get
            {
                return TileSetting.FileName;
            }
            set
            {
                TileSetting.FileName = value;
            }
        }

        /// <summary>
        /// オーバーラップ幅
        /// </summary>
        public double Overlap
        {
            get
            {
                return this.TileSetting.Overlap;
            }
            set
            {
                this.TileSetting.Overlap = value;
            }
        }

        /// <summary>
        /// 取込枠線の有無
        /// </summary>
        public bool AddWeedingBox
        {
            get
            {
                return TileSetting.AddWeedingBox;
            }
            set
            {
                TileSetting.AddWeedingBox = value;
            }
        }

        /// <summary>
        /// WeedingBoxの間隔
        /// </summary>
        public double? WeedingSpacing
        {
            get
            {
                // Reads as null whenever AddWeedingBox is off, whatever spacing is stored.
                return (AddWeedingBox) ? (double?)TileSetting.WeedingSpacing : null;
            }
            set
            {
                // Writes are ignored while AddWeedingBox is off, so AddWeedingBox must be set true
                // before the spacing; a null value with the box on throws on the cast.
                if (AddWeedingBox)
                {
                    TileSetting.WeedingSpacing = (double)value;
                }
            }
        }
        #endregion

        /// <summary>
        /// 出力できるかチェックをする
        /// </summary>
        /// <param name="manager">IManager</param>
        /// <returns>true=可能, false=不可能</returns>
        public bool CheckSetting(IManager manager)
        {
            // Callers use the result to decide whether output can be made.
            return TileSetting.CheckSetting(manager);
        }

        /// <summary>
        /// FCM書き出し結果のイメージ図を作成する。
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="tilingResult">タイリング情報</param>
        /// <returns>サムネイル</returns>
        public string GetTilingThumbnail(
            IManager manager,
            List<TilingFCMDisplayObject> tilingResult,
            int size,
            bool addSeperator = true)
        {
            // The bounds are read before the canvas is changed below, and they serve both to place
            // the drawn shapes and as the thumbnail area.
            var rect = TileSetting.GetBoundsForFcm(manager);
            // Both helpers are disposed when the block ends, including when an exception is
            // thrown.
            using (new CanvasSettingOnZoom(manager.CanvasManager))
            using (new HistoryProhibitManager(manager.HistoryManager))
            {
                manager.ClearSelection();
                manager.MessageCenter.Enabled = false;
                // Layout shapes are put on this temporary layer so they can be removed in one step
                // after the thumbnail is taken.
                var thumbnailLayer = manager.LayerManager.Create("_Thumbnail_");

                if (addSeperator)
                {
                    var result = TileSetting.GetTilingCount(manager);
                    // Tile areas are measured against this roll feeder height, which is derived
                    // from the grid rectangle.
                    var rollFeederHeight = TileSetting.GetRollFeederHeight(result.Item3);

                    // 区切りを追加
                    List<IFreeForm> seps = new List<IFreeForm>();
                    // Starts at 1, so there is one separator fewer than tiles in each direction;
                    // with Item2 = 3, separators are made for i = 1 and 2.
                    for (int i = 1; i < result.Item2; i++)
                    {
                        // X separators use the grid width, and the Y loop below uses the grid
                        // height; both are shifted by the bounds' top-left into canvas position.
                        var areaX = TileSetting.GetOverlapAreaX(i, result.Item3.Width);
                        areaX = areaX.Move(rect.TopLeft);
                        var segs = new PathSegmentCollections(
                            new[] { PathSegmentCollection.FromRect(areaX, false) }
                        );
                        seps.Add(FreeFormBuilder.Create(manager, true, segs));
                    }

                    for (int j = 1; j < result.Item1; j++)
                    {
                        var areaY = TileSetting.GetOverlapAreaY(j, result.Item3.Height);
                        areaY = areaY.Move(rect.TopLeft);
                        var segs = new PathSegmentCollections(
                            new[] { PathSegmentCollection.FromRect(areaY, false) }
                        );
                        seps.Add(FreeFormBuilder.Create(manager, true, segs));
                    }
                    // All separators share one fill and stroke colour so they stand apart from the
                    // tile areas drawn below.
                    foreach (var sep in seps)
                    {
                        sep.SetFillColor(0x0FFF0000);
                        sep.SetStrokeColor(0xFFFF0000);
                    }

                    // 分割エリア図を追加
                    List<IFreeForm> freeForms = new List<IFreeForm>();
                    for (int i = 0; i < result.Item2; i++)
                    {
                        for (int j = 0; j < result.Item1; j++)
                        {
                            // Skips a tile when tilingResult has an entry for (i, j) whose FcmRet
                            // is set; GetTiledFCMFiles leaves FcmRet null for empty tiles, so only
                            // tiles without FCM data get an area drawn.
                            if (tilingResult.Count > 0 && tilingResult.Any(t => t.Check(i, j)) && tilingResult.First(t => t.Check(i, j)).FcmRet != null)
                            {
                                continue;
                            }
                            // The area is shrunk by Overlap on each side before it is moved, so
                            // neighbouring shaded areas leave the overlap band clear.
                            var areaXY = TileSetting.GetTilingArea(j, i, rollFeederHeight);
                            areaXY = areaXY.Inflate(-TileSetting.Overlap);
                            areaXY = areaXY.Move(rect.TopLeft);
                            // Edges on the first and last index of i and j are pushed out by
                            // Overlap plus 500, beyond the shrink above. A tile that is both first
                            // and last in a direction gets both sides extended.
                            if (i == 0)
                            {
                                areaXY.Top -= TileSetting.Overlap + 500; // [JOD-6982] ①
                            }
                            if (j == 0)
                            {
                                areaXY.Left -= TileSetting.Overlap + 500; // [JOD-6982] ②
                            }
                            if (i == result.Item2 - 1)
                            {
                                areaXY.Bottom += TileSetting.Overlap + 500; // [JOD-6982] ③
                            }
                            if (j == result.Item1 - 1)
                            {
                                areaXY.Right += TileSetting.Overlap + 500; // [JOD-6982] ④
                            }

                            var segs = new PathSegmentCollections(
                                new[] { PathSegmentCollection.FromRect(areaXY, false) }
                            );
                            var freeForm = FreeFormBuilder.Create(manager, true, segs);
                            freeForm.SetFillColor(0xFFF2F2F2);
                            freeForm.SetStrokeColor(0x00000000);
                            freeForms.Add(freeForm);
                        }
                    }
                    // Guide lines are hidden so they do not show in the generated thumbnail.
                    var guideLines = manager.GetAllObjects<IFreeForm>()
                                            .Where(f => f.IsGuideLine);
                    foreach (var line in guideLines)
                    {
                        line.Visible = false;
                    }

                    // The temporary layer is selected while the shapes are added, and then the
                    // selection goes back to the first layer.
                    manager.LayerManager.Selected = thumbnailLayer;
                    // Union joins the tile areas and separators into one array, with the tile
                    // areas first.
                    manager.SCObjectImpl.AddFreeFormToCanvas(freeForms.Union(seps).ToArray(), null, false);
                    manager.LayerManager.Selected = manager.LayerManager.Layers[0];
                }

                // Only the bounds rectangle is drawn, in mono with images hidden, and the longer
                // side is capped at size.
                var thumb = manager.ThumbnailCreator.CreateFCMXThumbnail(
                                new ThumbnailSetting()
                                {
                                    Area = ThumbnailSetting.ThumbnailArea.Only,
                                    ThumbnailRect = rect,
                                    MaxSize = size,
                                    AlignMarkVisible = false,
                                    BackColor = 0xFFFFFFFF,
                                    BorderColor = 0x00000000,
                                    HideImage = true,
                                    MonoImage = true,
                                    StrokeThickness = 0.5,
                                    NeedCancelHistory = false
                                });
                // The temporary layer is removed and messages are turned back on only after the
                // thumbnail exists, because the thumbnail must include that layer.
                manager.LayerManager.Remove(thumbnailLayer);
                manager.MessageCenter.Enabled = true;
                manager.HistoryManager.Cancel();
                return thumb;
            }
        }

        /// <summary>
        /// fcmファイルを作成して、サムネイルを作成して返します。
        /// </summary>
        /// <param name="manager">IManager</param>
        /// <returns>分割結果</returns>
        public Tuple<List<TilingFCMDisplayObject>, List<IFreeForm>> GetTiledFCMFiles(IManager manager)
        {
            // Both lists are filled inside the callback; ShowSynchronously is expected to finish
            // that work before this method returns them.
            var ret = new List<TilingFCMDisplayObject>();
            var errorForms = new List<IFreeForm>();
            CDI.Resolve<IIndicatorDialogService>().ShowSynchronously(CraftNative.Resources.Strings.Resources.LABEL_WAIT,
                                                () =>
                                                {
                                                    using (new CanvasSettingOnZoom(manager.CanvasManager))
                                                    using (new HistoryProhibitManager(manager.HistoryManager))
                                                    {
                                                        manager.ClearSelection();
                                                        manager.MessageCenter.Enabled = false;
                                                        // Item1 and Item2 give the grid counts, and Item3
                                                        // gives the rectangle whose top-left offsets each
                                                        // tile area.
                                                        var result = TileSetting.GetTilingCount(manager);

                                                        var fileName = TileSetting.FileName;
                                                        // The current canvas type and full size are saved so
                                                        // they can be restored after every tile has been
                                                        // cut.
                                                        var prevType = manager.CanvasManager.Type;
                                                        var prevAllArea = manager.CanvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC;
                                                        
                                                        var rollFeedHeight = TileSetting.GetRollFeederHeight(result.Item3);
                                                        
                                                        // The canvas is changed to the FCM mat type, sized
                                                        // rollFeedHeight by rollFeedHeight in pixels, so
                                                        // each saved FCM uses that canvas.
                                                        CanvasSettingManager.Instance.SetCanvasType(manager, TileSetting.TypeForFCM, rollFeedHeight, rollFeedHeight, UnitConverter.Unit.PX);

                                                        // The shape list is taken once, before any tile is
                                                        // cut, and leaves out images, guide lines and hidden
                                                        // free forms.
                                                        var forms = manager.GetAllObjectsOnLayer<IFreeForm>()
                                                                            .Where(f => !f.IsImage && !f.IsGuideLine && f.Visible)
                                                                            .ToList();

                                                        for (int i = 0; i < result.Item2; i++)
                                                        {
                                                            for (int j = 0; j < result.Item1; j++)
                                                            {
                                                                // GetTilingArea is given (j, i) and then grown by 1
                                                                // after moving, so shapes lying on a tile edge are
                                                                // still caught.
                                                                var area = TileSetting.GetTilingArea(j, i, rollFeedHeight);
                                                                area = area.Move(result.Item3.TopLeft);
                                                                area = area.Inflate(1);

                                                                // A new TilingCreator is made and disposed for each
                                                                // tile; its per-tile content is read below while it
                                                                // is still alive.
                                                                using (var tiling = new TilingCreator(manager, forms, area, this.WeedingSpacing))
                                                                {
                                                                    // Error shapes from every tile go into one list,
                                                                    // including tiles that produce no FCM.
                                                                    errorForms.AddRange(tiling.ErrorFreeForms);

                                                                    // An empty selected layer means nothing fell in this
                                                                    // tile. It is recorded only when it has errors, with
                                                                    // null image and FCM data, and otherwise left out.
                                                                    if (manager.LayerManager.Selected.Items.Items.Count == 0)
                                                                    {
                                                                        if (tiling.Errors.Count != 0)
                                                                        {
                                                                            ret.Add(new TilingFCMDisplayObject(fileName, i, j, tiling.Errors, null, null));
                                                                        }
                                                                        continue;
                                                                    }

                                                                    // The FCM data is saved while this tile's content is
                                                                    // on the canvas, so each result holds only its own
                                                                    // tile.
                                                                    var fcm = FcmManager.Instance.SaveFcmData(manager);
                                                                    // The per-tile preview fits within 182 by 212 and
                                                                    // shows the mat, with images hidden and drawn in
                                                                    // mono.
                                                                    var image = manager.ThumbnailCreator.CreateFCMXThumbnail(
                                                                        new ThumbnailSetting()
                                                                        {
                                                                            Area = ThumbnailSetting.ThumbnailArea.Main,
                                                                            MaxWidth = 182,
                                                                            MaxHeight = 212,
                                                                            BackColor = 0xFFFFFFFF,
                                                                            BorderColor = 0xFFC4C4C4,
                                                                            MatVisible = true,
                                                                            HideImage = true,
                                                                            MonoImage = true,
                                                                            StrokeThickness = 0.5,
                                                                            NeedCancelHistory = false
                                                                        });
                                                                    ret.Add(new TilingFCMDisplayObject(fileName, i, j, tiling.Errors, image, fcm));
                                                                }
                                                            }
                                                        }
                                                        // The earlier canvas type and size are restored only
                                                        // after the loop completes.
                                                        manager.MessageCenter.Enabled = true;
                                                        manager.HistoryManager.Cancel();
                                                        CanvasSettingManager.Instance.SetCanvasType(manager, prevType, prevAllArea.W, prevAllArea.H, UnitConverter.Unit.PX);
                                                    }
                                                }
                                                );
            // Item1 holds one entry per tile that had content or errors; Item2 holds all error
            // shapes, and ExportTilingFiles uses it for the thumbnail.
            return Tuple.Create(ret, errorForms);
        }

        /// <summary>
        /// タイリングfcmファイルを保存実行する。
        /// </summary>
        /// <param name="manager">IManager</param>
        /// <param name="result">分割結果</param>
        /// <returns>true=成功, false=失敗</returns>
        public bool ExportTilingFiles(IManager manager, Tuple<List<TilingFCMDisplayObject>, List<IFreeForm>> result)
        {
            var messageDialog = CDI.Resolve<IMessageDialogService>();
            var analytics = CDI.Resolve<IGoogleAnalyticsService>();
            var fileService = Mvx.Resolve<IFileService>();

            // A null error-shape list means the split did not produce a result, so error E10103 is
            // shown and nothing is written.
            if (result.Item2 != null)
            {
                // A warning with some results is only shown and export goes on; a warning with no
                // results ends export with the error dialog's return value.
                var warning = result.Item1.GetWarning();
                if (!string.IsNullOrEmpty(warning))
                {
                    if (result.Item1.HasResult())
                    {
                        messageDialog.ShowTilingWarning(warning);
                    }
                    else
                    {
                        return messageDialog.ShowTilingError(warning);
                    }
                }
                // Any error text stops export, whatever the warning check decided.
                var error = result.Item1.GetError();
                if (!string.IsNullOrEmpty(error))
                {
                    return messageDialog.ShowTilingError(error);
                }
            }
            else
            {
                messageDialog.ShowError(ErrorCode.E10103, GoogleAnalyticsConsts.GACategory_PC_Tiling);
                return false;
            }
            var dialog = Mvx.Resolve<IFileDialogService>();
            // Cancelling the folder dialog, or returning an empty path, ends export with false and
            // no files written.
            var folder = dialog.ShowFolderBrowserDialog(null, CraftNative.Resources.Strings.Resources.MESSAGE_TITLE_EXPORT_FCM_FILE_SELECT);
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }

            // The settings file image is built from the error shapes.
            var thumb = manager.ThumbnailCreator.CreateTilingThumbnail(result.Item2);
            // The flag given to BinFile.Create is true only when the tiling size is the Sc7PlusBL
            // mat.
            var isBCL = TileSetting.TilingSize == CanvasMatType.Sc7PlusBL;
            var bin = ScanCanvas.Tiling.BinFile.Create(thumb, isBCL);
            List<string> createFiles = new List<string>();
            try
            {
                // Each path is added to createFiles before it is written, so the finally block
                // deletes it if this write or a later one fails or throws.
                var binFile = Path.Combine(folder, "setting.bin");
                createFiles.Add(binFile);
                var ret = fileService.WriteAllByte(binFile, bin);
                if (!ret)
                {
                    // If the write result has no error code, E10034 is shown instead.
                    messageDialog.ShowError(ret.ErrorCode ?? ErrorCode.E10034, GoogleAnalyticsConsts.GACategory_PC_Tiling);
                    return false;
                }

                // Only results whose FcmRet reports Success are written; empty tiles and failed
                // tiles are skipped.
                foreach (var res in result.Item1.Where(res => res.FcmRet?.Success ?? false))
                {
                    var fcmFile = Path.Combine(folder, res.FileName);
                    createFiles.Add(fcmFile);
                    ret = fileService.WriteAllByte(fcmFile, res.FcmRet.Data);
                    if (!ret)
                    {
                        messageDialog.ShowError(ret.ErrorCode ?? ErrorCode.E10034, GoogleAnalyticsConsts.GACategory_PC_Tiling);
                        return false;
                    }
                }
                // Clearing the list on success means the finally block deletes nothing, so the
                // written files stay.
                createFiles.Clear();
                return true;
            }
            finally
            {
                // On any early return or exception, every file started here is deleted, so a
                // failed export leaves no partial set.
                foreach (var file in createFiles)
                {
                    fileService.DeleteFile(file);
                }
            }
        }
    }
}
