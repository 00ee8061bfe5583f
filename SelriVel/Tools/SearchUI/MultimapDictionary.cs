/*
 * Maps each string key to an ArrayList of values, so one key can hold many values, including
 * duplicates. Add and AddRange create the list on first use of a key, and Remove drops the key
 * once its list is empty. Every operation catches exceptions and logs them instead of throwing,
 * except Count, which reads the backing map directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SelriVel.Tools.SearchUI
{
    [Serializable()]
    class MultimapDictionary
    {
        private int m_count = 0;

        /// <summary>
        /// Counts keys, not values: Add("a", 1) then Add("a", 2) gives 1.
        /// </summary>
        public int Count
        {
            get { return m_dictionary.Count; }
        }

        private Dictionary<String, ArrayList> m_dictionary;

        /// <summary>
        /// Exposes the live backing map; edits through it are seen by every method, and assigning
        /// replaces the whole map.
        /// </summary>
        public Dictionary<String, ArrayList> ObjMultimapDictionary
        {
            get { return m_dictionary; }
            set { m_dictionary = value; }
        }

        public MultimapDictionary() 
        {
            try
            {
                m_dictionary = new Dictionary<String, ArrayList>();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("MultimapDictionary", "MultimapDictionary", ex);
            }
        }

        /// <summary>
        /// Appends to the key's list, creating it on first use. A null key makes Dictionary throw,
        /// and that exception is only logged.
        /// </summary>
        public void Add(String p_key, Object p_value)
        {
            try
            {
                ArrayList list;
                if (!m_dictionary.TryGetValue(p_key, out list))
                {
                    list = new ArrayList();
                    m_dictionary.Add(p_key, list);
                }
                list.Add(p_value);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("MultimapDictionary", "Add", ex);
            }

        }

        /// <summary>
        /// Copies each element of p_values, in order, onto the key's list, creating the list if
        /// needed.
        /// </summary>
        public void AddRange(String p_key, ArrayList p_values)
        {
            try
            {
                ArrayList list;
                if (!m_dictionary.TryGetValue(p_key, out list))
                {
                    list = new ArrayList();
                    m_dictionary.Add(p_key, list);
                }
                foreach (Object str in p_values)
                    list.Add(str);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("MultimapDictionary", "Add", ex);
            }

        }

        /// <summary>
        /// ArrayList.Remove deletes only the first element equal to p_value. Once the list becomes
        /// empty, the key is removed, so Count drops.
        /// </summary>
        public void Remove(String p_key, Object p_value)
        {
            try
            {
                ArrayList list;

                if (m_dictionary.TryGetValue(p_key, out list))
                {
                    list.Remove(p_value);
                    if (list.Count == 0)
                        m_dictionary.Remove(p_key);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("MultimapDictionary", "Remove", ex);
            }

        }

        /// <summary>
        /// On a hit, p_valueList is the stored list itself, not a copy. On a miss,
        /// Dictionary.TryGetValue sets it to null and the method returns false.
        /// </summary>
        public bool TryGetValue(String p_key, out ArrayList p_valueList)
        {
            bool flag = false;

            p_valueList = new ArrayList();

            try
            {
                if (m_dictionary.TryGetValue(p_key, out p_valueList))
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("MultimapDictionary", "TryGetValue", ex);
            }
            return flag;
        }

        /// <summary>
        /// Runs on the finalizer thread and only drops the reference to the backing map.
        /// </summary>
        ~MultimapDictionary()
        {
            try
            {
                m_dictionary = null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("MultimapDictionary", "Destructor MultimapDictionary", ex);
            }
        }
    }
}
