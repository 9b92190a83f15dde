/*
 * Keeps data sources keyed by RdfUri, tells each source when it joins or leaves the client model,
 * and raises DictionaryChanged after every add, set or remove. The indexer, Add and Remove hide
 * the base members with new, so these hooks run only when callers hold this type, not a base
 * Dictionary reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Garratia.Rdf
{
    public class DataSourceDictionary : Dictionary<RdfUri, DataSource>
    {
        public event EventHandler<DataSourceDictionaryChangeEventArgs> DictionaryChanged;


        private ClientModel _clientModel;

        public DataSourceDictionary(ClientModel clientModel)
        {
            _clientModel = clientModel;
        }

        public new DataSource this[RdfUri uri] 
        { 
            get
            {
                return base[uri];
            }
            set
            {
                DataSource old;
                // The old source is unregistered only when it is a different non-null object;
                // assigning the same instance again skips OnUnregister but still calls OnRegister
                // below.
                if (TryGetValue(uri, out old) && old != null && old != value)
                    old.OnUnregister(_clientModel);
                base[uri] = value;
                if (value != null)
                    value.OnRegister(_clientModel);

                // Replacing an existing entry also reports Add.
                FireDataSourceDictionaryChanged(DataSourceDictionaryChangeEventType.Add, uri);
            }
        }

        public new void Add(RdfUri uri, DataSource ds)
        {
            // A duplicate key makes base.Add throw before OnRegister or the event run.
            base.Add(uri, ds);
            if (ds != null)
                ds.OnRegister(_clientModel);

            FireDataSourceDictionaryChanged(DataSourceDictionaryChangeEventType.Add, uri);
        }

        public new void Remove(RdfUri uri)
        {
            if ((ContainsKey(uri)) && (this[uri] != null))
                this[uri].OnUnregister(_clientModel);

            base.Remove(uri);

            // Fires even when the key was absent and nothing was removed.
            FireDataSourceDictionaryChanged(DataSourceDictionaryChangeEventType.Remove, uri);
        }

        private void FireDataSourceDictionaryChanged(DataSourceDictionaryChangeEventType type, RdfUri uri)
        {
            if (DictionaryChanged != null)
            {
                DictionaryChanged(this, new DataSourceDictionaryChangeEventArgs { EventType = type, Uri = uri });
            }
        }
    }
}
