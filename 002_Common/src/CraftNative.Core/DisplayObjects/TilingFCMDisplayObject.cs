/*
 * Describes one tile of a tiled export as a display row: its grid position, a generated .fcm file
 * name, and the problems gathered for it. The constructor turns the tiling errors into error codes
 * once, plus the export result's warnings and errors when a result is given. WarningMessage and
 * ErrorMessage then split that list with a fixed filter of two codes. The extension methods join
 * these messages across all tiles and check whether any tile was exported successfully.
 */
using System.Collections.Generic;
using CraftNative.Core.Models;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using System.Linq;
using System;

namespace CraftNative.Core.DisplayObjects
{
    public class TilingFCMDisplayObject : MvxNotifyPropertyChanged
	{
		private int col;
		private int row;
		private string name;
		public string ThumbnailImage { get; set; }
		public FcmExportReturnValue FcmRet { get; set; }
		private List<FreeFormCombinerError> TilingError { get; set; }
		private IList<ErrorCode> CanvasWorkspaceErrors {get;set;}
		public TilingFCMDisplayObject(
			string name, 
			int column, 
			int row, 
			List<FreeFormCombinerError> error, 
			string thumbnail = null, 
            FcmExportReturnValue fcmRet = null)
        {
			col = column;
			this.row = row;
			this.name = name;
			FcmRet = fcmRet;
			ThumbnailImage = thumbnail;
			TilingError = error;
			// initErrors reads TilingError and FcmRet, so both must be assigned before this call.
			CanvasWorkspaceErrors = initErrors();
        }

		/// <summary>
		/// Setting the name raises a notice for FileName, because that value is built from the name
		/// on each read.
		/// </summary>
		public string Name { set { 
				name = value;
				RaisePropertyChanged(()=>FileName);
			} }

		public string FileName {
			get { return GetFileName(name, col, row); }
		}

		/// <summary>
		/// The column becomes a letter counted from 'A', and the row becomes a 1-based, two-digit
		/// number. For example, column 2, row 0 and name "x" give "C01_x.fcm".
		/// </summary>
		private static string GetFileName(string name, int column, int row)
		{
			var columnLetter = (char)('A' + column);

			return string.Format("{0}{1:00}_{2}.fcm", columnLetter, (row + 1), name);
		}

		public bool Check(int col, int row)
		{
			return (this.col == col && this.row == row);
		}

		public bool HasWarning
		{
			get
			{
				return !string.IsNullOrEmpty(WarningMessage);
			}
		}

		private IList<ErrorCode> initErrors()
		{
			// Union drops duplicates, so a code reported both by tiling and by the export appears
			// only once.
			var tilingErrors = TilingError.Select(CanvasWorkspaceError.GetError);
			if (FcmRet != null)
			{
				tilingErrors = tilingErrors.Union(FcmRet.Warnings.Select(CanvasWorkspaceError.GetError)).Union(FcmRet.Errors.Select(CanvasWorkspaceError.GetError));
			}
			return tilingErrors.ToList();
		}
		/// <summary>
		/// E10003 and E10004 count as errors and every other code counts as a warning, so each code
		/// appears in exactly one of the two messages.
		/// </summary>
		private static readonly IList<ErrorCode> ErrorFilter = new ErrorCode[] { 
			ErrorCode.E10003,  
			ErrorCode.E10004
		};
        public string WarningMessage
        {
			get {
				// Except also removes duplicates, so a repeated code is listed once in the warning
				// text.
				var warnings = CanvasWorkspaceErrors.Except(ErrorFilter);
				if (warnings.Count() != 0) {
					return AppendFileName(CanvasWorkspaceError.ConcatTilingErrors(warnings));
				}
				return string.Empty;
			}
        }
        public string ErrorMessage
        {
			get
			{
				var errors = CanvasWorkspaceErrors.Intersect(ErrorFilter);
				if (errors.Count() != 0) {
					return AppendFileName(CanvasWorkspaceError.ConcatTilingErrors(errors));
				}
				return string.Empty;
			}
        }

		/// <summary>
		/// Puts the tile's file name and a line break in front of the message, e.g. "A01_x.fcm:"
		/// followed by the joined codes on the next line.
		/// </summary>
		private string AppendFileName(string message)
		{
			return string.Format("{0}:{1}{2}", FileName, Environment.NewLine, message);
		}
    }

	// Extand method
	public static class TilingFCMDisplayObjectExtension
	{

		/// <summary>
		/// Tiles with no warning are skipped, the rest are joined one per line, and the result is
		/// trimmed; an empty list gives an empty string.
		/// </summary>
		public static string GetWarning(this List<TilingFCMDisplayObject> result)
		{
			return string.Join(Environment.NewLine, (from res in result
												     where !string.IsNullOrEmpty(res.WarningMessage)
												     select res.WarningMessage).ToList()).Trim();
		}

		/// <summary>
		/// Works like GetWarning, but over each tile's ErrorMessage.
		/// </summary>
		public static string GetError(this List<TilingFCMDisplayObject> result)
		{
			return string.Join(Environment.NewLine, (from res in result
												     where !string.IsNullOrEmpty(res.ErrorMessage)
												     select res.ErrorMessage).ToList()).Trim();
		}

		/// <summary>
		/// Returns true if at least one tile has an export result with Success set; a tile with no
		/// result counts as false.
		/// </summary>
		public static bool HasResult(this List<TilingFCMDisplayObject> result)
		{
			return result.Any(res => res.FcmRet?.Success ?? false);
		}
	}
}
