/*
 * Sets the application up at startup: it loads MEF exports from the assemblies in the executable's
 * folder into BaseModel.Instance.ImportCatalog. It then fixes the thread culture to en-US and
 * merges the imported resource dictionary tagged for that culture into the application resources.
 * Errors in either step are swallowed, so startup continues.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using WintoolNET209.Dictionary.ViewModel;
using System.Threading;
using System.Globalization;

namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Must run first, because SetLanguage searches the ResourceDictionaryList that this
            // composition fills.
            SetImportCatalog();
            SetLanguage();
        }

        private void SetImportCatalog()
        {
            try
            {
                var dCatalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory);
                var cContainer = new CompositionContainer(dCatalog);
                // Satisfies the imports of the shared ImportCatalog object, so later readers of
                // BaseModel.Instance see the discovered parts.
                AttributedModelServices.ComposeParts(cContainer, new object[] { BaseModel.Instance.ImportCatalog });
            }
            catch (Exception)
            { }
        }

        private void SetLanguage()
        {
            try
            {
                // Set culture
                string cultureCode = "en-US";
                var cultureInfo = new CultureInfo(cultureCode);
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                // Set resource dictionary
                var resourceDictionary = (from d in BaseModel.Instance.ImportCatalog.ResourceDictionaryList
                                          where d.Metadata.ContainsKey("Culture") && d.Metadata["Culture"].ToString().Equals(cultureCode)
                                          select d).FirstOrDefault();

                // If no dictionary matches, or the match yields a null Value, the resources stay
                // as declared in XAML.
                if (resourceDictionary != null && resourceDictionary.Value != null)
                {
                    this.Resources.MergedDictionaries.Add(resourceDictionary.Value);
                }
            }
            catch (Exception)
            { }
        }
    }
}
