/*
 * Answers every color picker request by setting the out ARGB value to zero and returning false.
 */
using System;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    class ColorPickerService : IColorPickerService
    {
        public bool ShowColorPicker(out UInt32 valueARGB, UInt32 intialARGB)
        {
            valueARGB = 0x00000000;
            return false;
        }
    }
}
