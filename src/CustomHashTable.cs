/*
 * Keeps a changed flag for each control name in a Hashtable, with string keys and boxed bool
 * values.
 */
using System.Collections;

namespace WintoolNET209
{
    class CustomHashTable : Hashtable
    {
        public void AddControl(string Name, bool ChangedState)
        {
            // Hashtable.Add throws ArgumentException if the name is already present.
            this.Add(Name, ChangedState);
        }

        public bool GetChangedState(string Name)
        {
            // An unknown name makes the indexer return null, and unboxing that to bool throws.
            return (bool)this[Name];
        }

        public void UpdateChangedState(string Name, bool ChangedState)
        {
            // Unknown names are ignored rather than added.
            if (ContainsKey(Name))
            {
                this[Name] = ChangedState;
            }
        }

        public void ResetAllValues()
        {
            // The keys are copied out first because changing the table while enumerating Keys
            // would throw.
            string[] Keyvalue = new string[this.Keys.Count];
            bool[] Changedvalue = new bool[this.Keys.Count];
            int i = 0;

            // Store all keys and states on temporary variables
            foreach (string key in this.Keys)
            {
                Keyvalue[i] = key;
                Changedvalue[i] = false;
                i++;
            }

            // Clear the original hashtable... 
            this.Clear();

            // ... and reinsert all datas with the changedstate=false
            for (i = 0; i < Keyvalue.Length; i++)
                this.Add(Keyvalue[i], Changedvalue[i]);

        }
    }
}
