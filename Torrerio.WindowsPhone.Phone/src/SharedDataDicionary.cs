/*
 * Offers get, save and clear by name over a backing dictionary, either directly or through an
 * in-memory copy. With caching on, the constructor copies every store entry into the cache, reads
 * and writes then touch only the cache, and FlushCacheToStore copies it back; the finalizer
 * flushes too. The two subclasses pick the store: PhoneApplicationService state or
 * IsolatedStorageSettings application settings.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;

namespace Torrerio.WindowsPhone.Phone
{
    public abstract class SharedDataDicionary
    {
        /// <summary>
        /// The platform dictionary itself is held, not a copy, so direct writes change it at once.
        /// </summary>
        private IDictionary<string, object> m_staticData;
        /// <summary>
        /// Null unless caching is on. FlushCacheToStore and LoadFromStoreToCache use it without a
        /// check, so they need caching on.
        /// </summary>
        private Dictionary<string, object> m_cachedData;
        private readonly bool m_dataCached;

        public SharedDataDicionary(IDictionary<string, object> staticData, bool cacheData)
        {
            m_staticData = staticData;
            m_dataCached = cacheData;
            if(m_dataCached)
            {
                m_cachedData = new Dictionary<string, object>();
                LoadFromStoreToCache();
            }
        }

        public object GetData(string name)
        {
            return GetData(name, null);
        }

        public object GetData(string name, object defaultValue)
        {
            return GetData<object>(name, defaultValue);
        }

        public int GetData(string name, int defaultValue)
        {
            return GetData<int>(name, defaultValue);
        }

        public long GetData(string name, long defaultValue)
        {
            return GetData<long>(name, defaultValue);
        }

        /// <summary>
        /// A missing name returns defaultValue. A stored value of another type fails the cast; for
        /// example, a stored long read with GetData(name, 0) picks the int overload and throws,
        /// because unboxing must match the exact type.
        /// </summary>
        public T GetData<T>(string name, T defaultValue)
        {
            if (m_dataCached)
            {
                if (!m_cachedData.ContainsKey(name))
                {
                    return defaultValue;
                }
                return (T)m_cachedData[name];
            }
            else
            {
                if (!m_staticData.ContainsKey(name))
                {
                    return defaultValue;
                }
                return (T)m_staticData[name];
            }
        }

        public void SaveData(string name, object o)
        {
            if (m_dataCached)
            {
                m_cachedData[name] = o;
            }
            else
            {
                m_staticData[name] = o;
            }
        }

        /// <summary>
        /// Removes the entry from the store as well as the cache, so it does not return on a later
        /// flush or reload.
        /// </summary>
        public void ClearData(string name)
        {
            if (m_dataCached)
            {
                m_cachedData.Remove(name);
            }
            m_staticData.Remove(name);
        }

        public bool DataCached { get { return m_dataCached; } }

        /// <summary>
        /// Copies or overwrites only; keys in the store but not in the cache are left as they are.
        /// </summary>
        public void FlushCacheToStore()
        {
            foreach(KeyValuePair<string, object> item in m_cachedData)
            {
                m_staticData[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// Overwrites cached values with the store's, so unflushed changes to the same keys are
        /// lost.
        /// </summary>
        public void LoadFromStoreToCache()
        {
            foreach (KeyValuePair<string, object> item in m_staticData)
            {
                m_cachedData[item.Key] = item.Value;
            }
        } 

        /// <summary>
        /// Flushes when the object is collected, which the garbage collector schedules; call
        /// FlushCacheToStore to save at a known point.
        /// </summary>
        ~SharedDataDicionary()
        {
            if(m_dataCached)
            {
                FlushCacheToStore();
            }
        }
    }

    ///<summary>
    /// This class keeps data in the application state while the app is deactivated.
    ///</summary>
    public class StaticDataDicionary : SharedDataDicionary
    {
        public StaticDataDicionary() 
            : this(false){}

        /// <summary>
        /// PhoneApplicationService.Current must already exist when this runs.
        /// </summary>
        public StaticDataDicionary(bool cacheData)
            : base(PhoneApplicationService.Current.State, cacheData)
        { }
    }

    ///<summary>
    /// This class can save data after termination of the phone. So the data can be restored after reboot.
    ///</summary>
    public class PersistedDataDicionary : SharedDataDicionary
    {
        public PersistedDataDicionary()
            : this(false) { }
       
        public PersistedDataDicionary(bool cacheData)
            : base(IsolatedStorageSettings.ApplicationSettings, cacheData)
        { }
    }
}
