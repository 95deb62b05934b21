/*
 * Holds what one message dialog shows: its kind, title, message, detail text, buttons and an icon
 * path chosen by kind. The constructor puts in a single positive OK button with an empty action
 * when no button list is given. Image looks the kind up in a fixed table and asks
 * IImagePathService for the path on each read.
 */
using System.Collections.Generic;
using CraftNative.Core.Models;

namespace CraftNative.Core.Services
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // What a message dialog shows: its kind, texts and buttons (an OK button unless others are given).
    public class MessageData
    {
        public MessageData(MessageDialogType type, string title, string message, string detailMessage = null, List<MessageDialogButton> buttonList = null)
        {
            Type = type;
            Title = title;
            Message = message;
            DetailMessage = detailMessage;
            // Only null gets the default OK button; an empty list passed in is kept as it is.
            ButtonList = buttonList ?? new List<MessageDialogButton> { new MessageDialogButton(Resources.BUTTON_TITLE_OK, () => { }, BaseDialogButton.BaseDialogButtonStyleKind.Positive) };
        }

        public MessageDialogType Type { get; }

        public string Title { get; }

        public string Message { get; }

        public string DetailMessage { get; }

        public List<MessageDialogButton> ButtonList { get; }

        // Headings and texts of a multi-line message, in order.
        public Dictionary<string, string> Messages { get; set; }

        /// <summary>
        /// Nothing is cached: the service is resolved on every read. A Type with no entry in
        /// ImageTypes throws KeyNotFoundException.
        /// </summary>
        public string Image => CDI.Resolve<IImagePathService>().GetImagePath(ImageTypes[Type]);

        static readonly Dictionary<MessageDialogType, ImageResourceTypes> ImageTypes = new Dictionary<MessageDialogType, ImageResourceTypes>
        {
            { MessageDialogType.Information, ImageResourceTypes.MessageInfo },
            { MessageDialogType.Warning, ImageResourceTypes.MessageWarning },
            { MessageDialogType.Question, ImageResourceTypes.MessageQuestion },
            { MessageDialogType.Checkmark, ImageResourceTypes.MessageSucceeded },
            { MessageDialogType.Error, ImageResourceTypes.MessageError },
        };
    }
}
