/*
 * Extends the message dialog view model with a Messages dictionary read from the same MessageData,
 * for dialogs that need a keyed set of texts.
 */
using System.Collections.Generic;

using CraftNative.Core.Services;

namespace CraftNative.Core.ViewModels
{
	public class MessageMultiLineDialogViewModel : MessageDialogViewModel
	{

		public MessageMultiLineDialogViewModel (IMessageDialogService service, MessageData messageData) : base (service, messageData)
		{
		}
		
		public Dictionary<string, string> Messages
		{
			get { return this.MessageData.Messages; }
		}
	}
}
