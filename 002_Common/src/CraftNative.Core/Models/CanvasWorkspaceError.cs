/*
 * Defines the user-facing error codes and turns them into message text. GetMessage looks up the
 * resource string "ERROR_" plus the member name in Resources.Culture, and ConcatErrors and
 * ConcatTilingErrors join such messages with no repeats. The GetError overloads and
 * GetAppErrorCode map engine results and HTTP failures onto these codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CraftNative.Core.Utils;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;

namespace CraftNative.Core.Models
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The codes of the errors and warnings the user is shown; each has its message ERROR_<code> in the strings.
    public enum ErrorCode
    {
        UNKNOWN,
        NO_INTERNET,
        TIMEOUT,
        ERR_APP_DOUBLED,
        E00001,
        E00002,
        E00009,
        E10003,
        E10004,
        E10005,
        E10006,
        E10007,
        E10008,
        E10009,
        E10010,
        E10011,
        E10012,
        E10034,
        E10100,
        E10101,
        E10102,
        E10103,
        E10104,
        E10105,
        E11008,
        E11009,
        E11010,
        E95001,
        E99901,
        E99902,
        N00001,
        /// <summary>
        /// These aliases share a value with an earlier member, so Unknown equals UNKNOWN and
        /// ERR_UNEXPECTED equals E99901.
        /// </summary>
        Unknown = UNKNOWN,
        ERR_UNEXPECTED = E99901,
        ERR_MEMOLY_OVER = E99902,
    }

    public static class CanvasWorkspaceError
    {
        /// <summary>
        /// Every enum member with this value is tried, so an alias pair resolves if either name has
        /// a string. When none does, the text is code.ToString().
        /// </summary>
        public static string GetMessage(ErrorCode code)
        {
            // An aliased code has its message under one of its names.
            return typeof(ErrorCode).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(field => (ErrorCode)field.GetValue(null) == code)
                .Select(field => Resources.ResourceManager.GetString("ERROR_" + field.Name, Resources.Culture))
                .FirstOrDefault(message => message != null) ?? code.ToString();
        }

        // One line per error, each once, in the order given.
        public static string ConcatErrors(IEnumerable<ErrorCode> codes)
        {
            // Distinct keeps the first occurrence of each code in order, so [E10005, E10006,
            // E10005] gives two lines.
            return string.Join(Environment.NewLine, codes.Distinct().Select(GetMessage));
        }

        // The errors of one tiled file, as a list under its name.
        public static string ConcatTilingErrors(IEnumerable<ErrorCode> codes)
        {
            // Each line is prefixed "- ", for example "- " plus the E10005 message.
            return string.Join(Environment.NewLine, codes.Distinct().Select(code => "- " + GetMessage(code)));
        }

        public static ErrorCode GetError(FreeFormCombinerError error)
        {
            switch (error)
            {
                case FreeFormCombinerError.ImageNotTiled: return ErrorCode.E10005;
                case FreeFormCombinerError.TextNotTiled: return ErrorCode.E10009;
                // Any combiner error other than the two tiling cases becomes E10101.
                default: return ErrorCode.E10101;
            }
        }

        public static ErrorCode GetError(FcmExportReturnValue.WarningCode warning)
        {
            switch (warning)
            {
                case FcmExportReturnValue.WarningCode.W40001: return ErrorCode.E10005;
                case FcmExportReturnValue.WarningCode.W40002: return ErrorCode.E10006;
                // Warnings other than W40001 and W40002 become E10007.
                default: return ErrorCode.E10007;
            }
        }

        public static ErrorCode GetError(FcmExportReturnValue.ErrorCode error)
        {
            // Every export error maps to E10003, whatever its value.
            return ErrorCode.E10003;
        }

        /// <summary>
        /// HttpErrorKind.None and any other kind fall to Unknown.
        /// </summary>
        public static ErrorCode GetAppErrorCode(this HttpErrorKind kind)
        {
            switch (kind)
            {
                case HttpErrorKind.NoInternet: return ErrorCode.NO_INTERNET;
                case HttpErrorKind.Timeout: return ErrorCode.TIMEOUT;
                default: return ErrorCode.Unknown;
            }
        }
    }
}
