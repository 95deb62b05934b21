/*
 * Runs the language-setting dialog. InitializeViews sets the OK and Cancel titles from the view
 * model's footer buttons, fills the table with the language names and selects the current
 * language. OK stores the language in the selected row and runs the button command; Cancel runs
 * the command with no change.
 */
using System;

using Foundation;
using AppKit;
using CraftNative.Mac.Views.Base;
using CraftNative.Core.ViewModels;
using CraftNative.Core.DisplayObjects;
using CraftNative.Resources.Strings;

using BCL.Core.DisplayObject;

namespace CraftNative.Mac.Views
{
    [Register("LanguageSettingViewController")]
    public class LanguageSettingViewController : ViewControllerBase
    {
        #region Constructors
        public LanguageSettingViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public LanguageSettingViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        public LanguageSettingViewController() : base("LanguageSettingView", NSBundle.MainBundle)
        {
            this.Initialize();
        }

        void Initialize()
        {
        }
        #endregion

        #region Override Methods
        protected override void InitializeViews()
        {
            // Footer button 0 is OK and button 1 is Cancel; the Activated handlers below use the
            // same indices.
            buttonOK.Title = ViewModel.FooterButtonCollection[0].BaseDialogButtonTitle;
            buttonCancel.Title = ViewModel.FooterButtonCollection[1].BaseDialogButtonTitle;

            buttonOK.Activated += (sender, e) =>
            {
                // Table rows are filled in collection order, so a row number is also an index into
                // LanguageSettingCollection.
                ViewModel.SelectedLanguage = ViewModel.LanguageSettingCollection[(int)tableLanguage.SelectedRow];
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.FooterButtonCollection[0]);
            };

            buttonCancel.Activated += (sender, e) =>
            {
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.FooterButtonCollection[1]);
            };

            // If no entry matches the current language, row 0 is selected; if several match, the
            // last one wins.
            int index = 0;
            int selectedIndex = 0;
            foreach (PropertyDisplayObject<string> displayObj in ViewModel.LanguageSettingCollection)
            {
                // Languages are matched by ModelValue; DisplayName is used only as row text. With
                // the collection [English, Japanese] and Japanese current, selectedIndex becomes
                // 1.
                if (ViewModel.SelectedLanguage.ModelValue == displayObj.ModelValue)
                {
                    selectedIndex = index;
                }
                tableArray.AddObject(new NSString(displayObj.DisplayName));
                index++;
            }

            // The second argument extends the selection rather than replacing it.
            tableLanguage.SelectRow(selectedIndex, true);
        }

        protected override void SetBindings() { }
        #endregion

        #region Properties
        /// <summary>
        /// This cast assumes the loaded view is a LanguageSettingView.
        /// </summary>
        public new LanguageSettingView View
        {
            get
            {
                return (LanguageSettingView)base.View;
            }
        }

        /// <summary>
        /// The getter assumes the assigned view model is a LanguageSettingDialogViewModel; the
        /// setter stores it unchecked in the base class.
        /// </summary>
        public new LanguageSettingDialogViewModel ViewModel
        {
            get
            {
                return (LanguageSettingDialogViewModel)base.ViewModel;
            }
            set
            {
                base.ViewModel = value;
            }
        }

        public override string Title
        {
            get
            {
                return CraftNative.Resources.Strings.Resources.TITLE_LANGUAGE_SETTING;
            }
        }
        #endregion

        #region Outlets
        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonOK { get; set; }

        [Outlet]
        NSArrayController tableArray { get; set; }

        [Outlet]
        NSTableView tableLanguage { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null, so a second call skips outlets that are already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (buttonOK != null)
            {
                buttonOK.Dispose();
                buttonOK = null;
            }

            if (buttonCancel != null)
            {
                buttonCancel.Dispose();
                buttonCancel = null;
            }

            if (tableLanguage != null)
            {
                tableLanguage.Dispose();
                tableLanguage = null;
            }

            if (tableArray != null)
            {
                tableArray.Dispose();
                tableArray = null;
            }
        }
        #endregion
    }
}
