/*
 * Backs the software update dialog: it picks the message and icon depending on whether the app is
 * already current or the update is mandatory, and its commands close the dialog through the login
 * service. Only the update command sets NeedUpdate to true, so code reading it after the dialog
 * closes can tell an accepted update from a plain close. The details command records an analytics
 * event and opens the release notes URL.
 */
using MvvmCross.Core.ViewModels;
using CraftNative.Core.Services;
using CraftNative.Core.Models;
using CraftNative.Core.Utils;

namespace CraftNative.Core.ViewModels
{
	public class UpdateDialogViewModel : MvxViewModel
	{
		private ILoginService service;
	    public bool IsMandatoryUpdate { get; set; }
	    public bool NeedUpdate { get; set; }
        public bool AlwaysCheckUpdate { get; set; }

        public bool IsLatest { get; set; }
	    

		public UpdateDialogViewModel(bool isMandatoryUpdate, ILoginService service, bool isLatest)
		{
			this.IsMandatoryUpdate = isMandatoryUpdate;
		    this.NeedUpdate = false;
		    this.service = service;
		    this.IsLatest = isLatest;
			// Starts from the stored application setting, so the checkbox shows the current
			// preference.
			this.AlwaysCheckUpdate = ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate;
		}

		public string Message
		{
		    get
		    {
                // IsLatest is checked first, so the up-to-date message wins even when
                // IsMandatoryUpdate is also true.
                if (IsLatest)
                {
                    return CraftNative.Resources.Strings.Resources.MESSAGE_BODY_UP_TO_DATE;
                }

		        if (IsMandatoryUpdate)
		        {
		            return CraftNative.Resources.Strings.Resources.MESSAGE_BODY_UPDATE_REQUIRED;
		        }
		        else
		        {
		            return CraftNative.Resources.Strings.Resources.MESSAGE_BODY_UPDATE_EXIST;
		        }
		    }
		}

	    public string ImagePath
	    {
	        get
	        {
                if (IsLatest)
                {
                    return CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.Message_Information);
                }
                else
                {
                    return CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.Message_Question);
                }
	        }
	    }

	    private PropertyBindableCommand updateCommand;
	    public PropertyBindableCommand UpdateCommand
	    {
            get { return this.updateCommand ?? (this.updateCommand = new PropertyBindableCommand(() =>
	        {
                // Set before closing, so anything that reads NeedUpdate once the dialog is closed
                // sees the user's choice.
                this.NeedUpdate = true;
	                    this.service.CloseUpdateDialog();
	        })); 
            }
	    }

	    private PropertyBindableCommand closeCommand;
	    public PropertyBindableCommand CloseCommand
	    {
	        get
	        {
	            return this.closeCommand ?? (this.closeCommand = new PropertyBindableCommand(() =>
	            {
	                // Closes without touching NeedUpdate, which keeps the false value set in the
	                // constructor.
	                this.service.CloseUpdateDialog();
	            }));
	        }
	    }


	    private PropertyBindableCommand showDetailsCommand;
	    public PropertyBindableCommand ShowDetailsCommand 
	    {
			get { 
				return this.showDetailsCommand ?? (this.showDetailsCommand = new PropertyBindableCommand 
					(() => 
						{
							CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, 
								GoogleAnalyticsConsts.GAAction_CheckDetail, "", 1);

							CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetReleaseNoteURL());
						}
					)
				); 	
			}
		}
	}
}
