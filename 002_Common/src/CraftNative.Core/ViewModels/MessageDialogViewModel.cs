/*
 * Exposes one MessageData to a dialog view: each display property reads straight from it, and
 * choosing a button runs that button's action and then closes the dialog through the injected
 * service.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using CraftNative.Core.Services;

namespace CraftNative.Core.ViewModels
{
	public class MessageDialogViewModel : MvxViewModel
	{
		private IMessageDialogService service;

		/// <summary>
		/// Set only in the constructor; every display property below dereferences it, so a null
		/// value would make them throw.
		/// </summary>
		public MessageData MessageData
		{
			get;
			private set;
		}
		
		public MessageDialogType Type
		{
			get { return this.MessageData.Type; }
		}
		
		public string Title
		{
			get { return this.MessageData.Title; }
		}
		
		public string Message
		{
			get { return this.MessageData.Message; }
		}
		
		public string DetailMessage
		{
			get { return this.MessageData.DetailMessage; }
		}
		
		public List<MessageDialogButton> ButtonList
		{
			get { return this.MessageData.ButtonList; }
		}
		
		public string Image
		{
			get { return this.MessageData.Image; }
		}


		private PropertyBindableCommand<MessageDialogButton> buttonSelectedCommand;
		public PropertyBindableCommand<MessageDialogButton> ButtonSelectedCommand
		{
			get { 
				// Created on first access and reused afterwards; the button's PressedAction runs
				// before Dismiss, so the action executes while the dialog is still shown.
				return this.buttonSelectedCommand ?? (this.buttonSelectedCommand = new PropertyBindableCommand<MessageDialogButton>
					((button) => 
						{
							button.PressedAction.Invoke ();
							this.service.Dismiss ();
						}
					)
				); 
			}
		}

		public MessageDialogViewModel (IMessageDialogService service, MessageData messageData)
		{
			this.service = service;
			this.MessageData = messageData;
		}
	}
}
