/*
 * Each language code from LanguageManager is shown by its culture's native name. The dialog opens
 * on the first entry that the stored setting starts with, else on the first entry. Apply stores
 * the choice, switches both the resource culture and the application culture, then closes. Cancel
 * closes without changing anything.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using BCL.Core.DisplayObject;
using CraftNative.Core.Models;
using CraftNative.Core.Services;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The language of the program's texts: OK keeps the chosen one in the settings and uses it from now on.
    public class LanguageSettingDialogViewModel : BaseDialogViewModel
    {
        class LanguageDisplayObjectCreator : PropertyDisplayObjectCreator<string>
        {
            /// <summary>
            /// Building a CultureInfo from a code .NET doesn't know throws
            /// CultureNotFoundException.
            /// </summary>
            protected override string GetDisplayName(string modelValue) => new CultureInfo(modelValue).NativeName;
        }

        readonly IBaseDialogService service;
        readonly List<BaseDialogButton> buttons;
        PropertyDisplayObject<string> selectedLanguage;

        public LanguageSettingDialogViewModel(IBaseDialogService service)
        {
            this.service = service;
            LanguageSettingCollection = new LanguageDisplayObjectCreator().CreatePropertyObservableCollection(LanguageManager.LanguageList);
            var current = ApplicationSettingManager.Instance.Setting.Language;
            // Prefix match: a stored "ja-JP" picks a listed "ja". When several match, the earliest
            // in the list wins.
            selectedLanguage = LanguageSettingCollection.FirstOrDefault(l => current.StartsWith(l.ModelValue)) ?? LanguageSettingCollection[0];
            buttons = new List<BaseDialogButton>
            {
                new BaseDialogButton(Resources.BUTTON_TITLE_OK, Apply, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
                new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, service.Dismiss),
            };
        }

        public ObservableCollection<PropertyDisplayObject<string>> LanguageSettingCollection { get; }

        public PropertyDisplayObject<string> SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {
                selectedLanguage = value;
                RaisePropertyChanged(() => SelectedLanguage);
            }
        }

        public override List<BaseDialogButton> CommonButtonList => buttons;

        public List<BaseDialogButton> FooterButtonCollection => CommonButtonList;

        // Only a language of the list is taken.
        void Apply()
        {
            // A null or unlisted selection saves nothing and leaves the dialog open.
            if (!LanguageSettingCollection.Contains(SelectedLanguage)) return;
            LanguageManager.SetLanguage(SelectedLanguage.ModelValue);
            var culture = new CultureInfo(SelectedLanguage.ModelValue);
            // Resource strings fetched from now on come in the new language.
            Resources.Culture = culture;
            CDI.Resolve<IApplicationEnvironmentService>().SetAppCultureInfo(culture);
            service.Dismiss();
        }
    }
}
