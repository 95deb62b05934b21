using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Serialization;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using ScanCanvas;
using ScanCanvas.Fcmx;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Core.Models
{
    // The machine's cutting data (FCM): made from the canvas, and what the machine sent through the server.
    public class FcmManager
    {
        const double PointsPerInch = 72;

        static FcmManager instance;

        public static FcmManager Instance => instance ?? (instance = new FcmManager());

        FcmManager()
        {
        }

        IMessageDialogService MessageDialog => CDI.Resolve<IMessageDialogService>();

        // The check of the canvas and, when it passes, the cutting data.
        public FcmExportReturnValue SaveFcmData(IManager manager)
        {
            return new FcmxFile((Manager)manager).ExportFcm();
        }

        // The errors, else the warnings, of making cutting data.
        public void ShowToFCMErrors(FcmExportReturnValue value)
        {
            if (value.Errors.Count > 0)
            {
                MessageDialog.ShowError(CanvasWorkspaceError.ConcatErrors(value.Errors.Select(CanvasWorkspaceError.GetError)));
            }
            else if (value.Warnings.Count > 0)
            {
                MessageDialog.ShowWarning(CanvasWorkspaceError.ConcatErrors(value.Warnings.Select(CanvasWorkspaceError.GetError)));
            }
        }

        // The canvas's cutting data in a temporary file named after the document, or null when it cannot be made.
        public string CreateTempFCM(Manager manager)
        {
            var result = SaveFcmData(manager);
            ShowToFCMErrors(result);
            if (!result.Success) return null;
            var path = Path.Combine(Path.GetTempPath(), FileStateManager.Instance.CurrentFileNameWithoutExtension + FileType.Fcm.GetExtensions()[0]);
            try
            {
                File.WriteAllBytes(path, result.Data);
                return path;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                MessageDialog.ShowError(ErrorCode.E10034);
                return null;
            }
        }

        // Sends the cutting data file to the machine through the server.
        public HttpErrorKind TransferFCM(string fcmFilePath)
        {
            return CanvasAccessUtil.Send(HttpMethod.Post, "machine/transfer/" + Uri.EscapeDataString(Path.GetFileName(fcmFilePath)), File.ReadAllBytes(fcmFilePath)).Item1;
        }

        // Adds the cutting data the machine sent last to the canvas.
        public void DownloadAndLoadFCM(Manager manager)
        {
            var data = DownloadNewest("fcm");
            if (data == null) return;
            IFreeForm[] forms;
            try
            {
                forms = DocumentSerializer.ReadList(Encoding.UTF8.GetString(data)).OfType<IFreeForm>().ToArray();
            }
            catch (Exception)
            {
                MessageDialog.ShowError(ErrorCode.E11008);
                return;
            }
            if (!CanvasAccessUtil.ActivatedPerforating && forms.Any(f => f.IsPierce))
            {
                MessageDialog.ShowError(ErrorCode.E95001);
                return;
            }
            manager.ClearSelection();
            manager.SCObjectImpl.AddFreeFormToCanvas(forms, null, true);
        }

        // Adds the image the machine scanned last to the canvas, at its place on the scanned mat.
        public void DownloadAndLoadScanData(Manager manager)
        {
            var data = DownloadNewest("scan");
            if (data == null) return;
            try
            {
                ScanData scan;
                using (var stream = new MemoryStream(data))
                {
                    scan = ScanData.ConvertFromScanDataXml((ScanDataXml)new XmlSerializer(typeof(ScanDataXml)).Deserialize(stream));
                }
                manager.ClearSelection();
                manager.SCObjectImpl.AddImage(scan.ByteData, scan.Dpi);
                manager.SCObjectImpl.MoveBy(scan.OffsetX / PointsPerInch, scan.OffsetY / PointsPerInch, Unit.INCH);
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException)
            {
                MessageDialog.ShowError(ErrorCode.E11008);
            }
        }

        // The newest item of the kind the machine sent, or null after showing why there is none.
        byte[] DownloadNewest(string kind)
        {
            var (listed, names) = CanvasAccessUtil.Send<string[]>(HttpMethod.Get, "machine/" + kind);
            if (names?.Length == 0)
            {
                MessageDialog.ShowError(ErrorCode.E11010);
                return null;
            }
            var item = listed != HttpErrorKind.None ? (listed, null) : CanvasAccessUtil.Send(HttpMethod.Get, $"machine/{kind}/{Uri.EscapeDataString(names[0])}");
            if (item.Item1 != HttpErrorKind.None)
            {
                MessageDialog.ShowError(item.Item1.GetAppErrorCode());
                return null;
            }
            return item.Item2;
        }
    }
}
