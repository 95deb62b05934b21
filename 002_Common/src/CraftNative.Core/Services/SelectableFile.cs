/*
 * Pairs a file-selection mode with an optional list of file types; both are set only in the
 * constructor, and FileTypeList is null when no list is passed.
 */
using System.Collections.Generic;

using CraftNative.Core.Models;
namespace CraftNative.Core.Services
{
    public class SelectableFile
    {
        public SelectableFileSetMode Mode { get; private set; }
        public List<FileType> FileTypeList { get; private set; }

        public SelectableFile(SelectableFileSetMode mode, List<FileType> fileTypeList = null)
        {
            this.Mode = mode;
            this.FileTypeList = fileTypeList;
        }
    }
}
