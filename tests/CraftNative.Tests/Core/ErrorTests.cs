/*
 * Checks how error codes become text for the user: ConcatErrors joins a code set's messages one
 * per line, and a tiled file's display object puts its file name above its errors and warnings.
 */
using System;
using System.Collections.Generic;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using Xunit;

namespace CraftNative.Tests.Core
{
    public class ErrorTests
    {
        [Fact]
        public void ErrorsAreJoinedOneMessageALineEachOnce()
        {
            // As MainViewModel checks tiling: a sorted set of codes.
            var set = new SortedSet<ErrorCode> { ErrorCode.E10102, ErrorCode.E10100 };

            // The sorted set orders by code, so E10100 comes first although it was added second,
            // and the split lines must match in that order.
            var lines = CanvasWorkspaceError.ConcatErrors(set).Split(Environment.NewLine);

            Assert.Equal(new[] { CanvasWorkspaceError.GetMessage(ErrorCode.E10100), CanvasWorkspaceError.GetMessage(ErrorCode.E10102) }, lines);
            Assert.Contains("print marks", lines[0]);
            // Two different codes, E99902 and ERR_MEMOLY_OVER, are expected to give the same
            // message text.
            Assert.Equal(CanvasWorkspaceError.GetMessage(ErrorCode.E99902), CanvasWorkspaceError.GetMessage(ErrorCode.ERR_MEMOLY_OVER));
        }

        [Fact]
        public void ATiledFileListsItsErrorsAndWarningsUnderItsName()
        {
            var fcm = new FcmExportReturnValue();
            fcm.Errors.Add(FcmExportReturnValue.ErrorCode.E40001);
            fcm.Warnings.Add(FcmExportReturnValue.WarningCode.W40001);
            // With the arguments "Rose", 1 and 0 the name is expected to be B01_Rose.fcm.
            // ErrorMessage must hold only E10003's message and WarningMessage only E10005's.
            var tile = new TilingFCMDisplayObject("Rose", 1, 0, new List<FreeFormCombinerError> { FreeFormCombinerError.ImageNotTiled }, null, fcm);

            Assert.Equal("B01_Rose.fcm:" + Environment.NewLine + "- " + CanvasWorkspaceError.GetMessage(ErrorCode.E10003), tile.ErrorMessage);
            Assert.Equal("B01_Rose.fcm:" + Environment.NewLine + "- " + CanvasWorkspaceError.GetMessage(ErrorCode.E10005), tile.WarningMessage);
            Assert.True(tile.HasWarning);
        }
    }
}
