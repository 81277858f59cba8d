/*
 * Holds the language choices for a view: a fixed list of five culture codes with display names, a
 * selected language and a previous language, each raising a property-change notification when
 * assigned.
 */
using System.Collections.Generic;
using System.Linq;
using WintoolNET209.Dictionary.Model;

namespace WintoolNET209.Dictionary.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {
        private List<Languages> _languageList;
        private Languages _selectedLanguage;
        private Languages _previousLanguage;

        public MainWindowViewModel()
        {
            // Must run before the next line, because LanguageList is null until LoadResources
            // assigns it and FirstOrDefault on a null source throws.
            LoadResources();
            SelectedLanguage = LanguageList.FirstOrDefault();
            // Both start as the en-US entry, and neither setter updates the other, so
            // PreviousLanguage changes only when assigned directly.
            PreviousLanguage = SelectedLanguage;
        }

        public List<Languages> LanguageList { 
            get
            {
                return _languageList;
            }
            set
            {
                _languageList = value;
                RaisePropertyChanged("LanguageList");
            }
        }

        public Languages SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                _selectedLanguage = value;
                RaisePropertyChanged("SelectedLanguage");
            }
        }

        public Languages PreviousLanguage
        {
            get
            {
                return _previousLanguage;
            }
            set
            {
                _previousLanguage = value;
                RaisePropertyChanged("PreviousLanguage");
            }
        }

        private void LoadResources()
        {
            LanguageList = new List<Languages>();
            // The LanguageList setter has already raised its notification and List<T>.Add raises
            // none, so these five entries arrive without a further change event.
            LanguageList.Add(new Languages() { Code="en-US", Name="English" });
            LanguageList.Add(new Languages() { Code="it-IT", Name="Italiano" });
            LanguageList.Add(new Languages() { Code="de-DE", Name="Deutsch" });
            LanguageList.Add(new Languages() { Code="fr-FR", Name="Francais" });
            LanguageList.Add(new Languages() { Code="es-ES", Name="Espanol" });
        }
    }
}
