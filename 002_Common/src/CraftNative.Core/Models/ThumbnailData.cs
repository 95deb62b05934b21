/*
 * Builds the layer-panel thumbnail for one canvas object and keeps it in one of three forms: a
 * XAML resource path for groups, a Base64 image for image figures, or drawing path data for other
 * free forms. The fields stay null until UpdateThumbnail is called, and each call resets all three
 * so that at most one is set. The object is taken in the constructor and is read again on every
 * update.
 */
using CraftNative.Core.Services;
using MvvmCross.Platform;
using ScanCanvas;

namespace CraftNative.Core.Models
{
    /// <summary>
    /// レイヤーサムネイルデータ保持クラス
    /// </summary>
    public class ThumbnailData
    {
        /// <summary>
        /// 画像データ
        /// </summary>
        string imageBase64;

        /// <summary>
        /// 画像データ
        /// </summary>
        public string ImageBase64 => imageBase64;

        /// <summary>
        /// 画像SVGデータ
        /// </summary>
        string imageXaml;

        /// <summary>
        /// 画像SVGデータ
        /// </summary>
        public string ImageXaml => imageXaml;

        /// <summary>
        /// 描画SVGパスデータ
        /// </summary>
        BCL.Core.Model.DrawingPath path;

        /// <summary>
        /// 描画SVGパスデータ
        /// </summary>
        public BCL.Core.Model.DrawingPath Path => path;

        /// <summary>
        /// スキャンキャンバスオブジェクト
        /// </summary>
        IScanCanvasObject scanCanvasObject = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThumbnailData(IScanCanvasObject scanCanvasObject)
        {
            // Only the object is kept here; no thumbnail exists until UpdateThumbnail runs.
            this.scanCanvasObject = scanCanvasObject;
        }

        /// <summary>
        /// サムネイルを更新する。
        /// </summary>
        public void UpdateThumbnail()
        {
            // The group check runs first, so a group uses the group icon even before the free-form
            // checks.
            if (scanCanvasObject.IsGroup())
            {
                path = null;
                imageXaml = "pack://application:,,,/Resources/Image/Layer/ic_group.xaml";
                imageBase64 = null;
                return;
            }

            // IsImage and IsPath read the same Figure.IsImage flag, so at most one of them is
            // true.
            if (IsImage())
            {
                path = null;
                imageXaml = null;
                imageBase64 = scanCanvasObject.AsFreeForm().Figure.Base64ThumbnailImage;
                return;
            }

            if (IsPath())
            {
                var freeForm = scanCanvasObject.AsFreeForm();
                // The path comes from IPathDataService, resolved from the MvvmCross container each
                // time.
                path = Mvx.Resolve<IPathDataService>().GetPathData(freeForm);
                imageXaml = null;
                imageBase64 = null;
                return;
            }

            // This is reached when the object is not a group and has no free form or figure; all
            // three outputs are then null.
            path = null;
            imageXaml = null;
            imageBase64 = null;
        }

        /// <summary>
        /// Pathデータかどうか判定する。
        /// </summary>
        /// <returns>true=Pathデータ, false=pathデータではない</returns>
        bool IsPath()
        {
            // Comparing the nullable result with false makes a null object, free form or figure
            // count as not a path.
            return scanCanvasObject?.AsFreeForm()?.Figure?.IsImage == false;
        }

        /// <summary>
        /// 画像かどうか判定する。
        /// </summary>
        /// <returns>true=画像, false=画像ではない</returns>
        bool IsImage()
        {
            // Comparing with true makes any null in the chain count as not an image.
            return scanCanvasObject?.AsFreeForm()?.Figure?.IsImage == true;
        }
    }
}
