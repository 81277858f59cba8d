/*
 * Gathers every exported ResourceDictionary through MEF, each wrapped lazily together with its
 * export metadata.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel.Composition;

namespace WintoolNET209.Dictionary.ViewModel
{
    public class ImportModule
    {
        /// <summary>
        /// A MEF container sets this during composition; it stays null until then.
        /// </summary>
        [ImportMany(typeof(ResourceDictionary))]
        public IEnumerable<Lazy<ResourceDictionary, System.Collections.Generic.IDictionary<string, object>>> ResourceDictionaryList { get; set; }
    }
}
