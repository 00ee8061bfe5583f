/*
 * Wraps another PropertyDescriptor and passes every value operation and type query straight to it.
 * Only DisplayName, Category and Description are replaced, with text looked up in
 * MessageClass.m_objLocalLibrary for MessageClass.SELECTED_LANGUAGE. Each lookup key joins the
 * upper-cased component type name, a fixed tag and an upper-cased property name; for example, a
 * property shown as Size on type Item yields ITEM_DISPNAME_SIZE. Display names fall back to the
 * wrapped descriptor's name when no text is found, while category and description fall back to an
 * empty string.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace SelriVel.Tools.SearchUI
{
    public class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor; every member not localized here forwards to it.
        /// </summary>
        PropertyDescriptor basePropertyDescriptor;

        string localizedName;
        string localizedDescription;
        /// <summary>
        /// Null means the category has not been looked up yet. After the first read the result is
        /// cached for this object's lifetime, so a later language change does not affect it.
        /// </summary>
        string localizedCategory;
        string m_displayname;
        string m_categoryname;
        string m_descriptionname;

        public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor)
        {
            localizedName = "";
            localizedDescription = "";
            localizedCategory = null;
            m_displayname = "";
            m_categoryname = "";
            m_descriptionname = ""; 

            this.basePropertyDescriptor = basePropertyDescriptor;

            m_displayname = this.basePropertyDescriptor.DisplayName;
            // The category key uses the display name plus the suffix Category, captured once here,
            // so Size on Item gives ITEM_CATEGORY_SIZECATEGORY.
            m_categoryname = this.basePropertyDescriptor.DisplayName + "Category";
            m_descriptionname = this.basePropertyDescriptor.DisplayName + "Description";
        }

        public override bool CanResetValue(object component)
        {
            return this.basePropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return this.basePropertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// Looked up again on every read, so it follows the current SELECTED_LANGUAGE.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string tablename = "";
                string desp = "";
                string name = null;
                string replyDictKey = null;

                if (tablename.Length == 0)
                    tablename = basePropertyDescriptor.ComponentType.Name;
               
                if (desp.Length == 0)
                    desp = basePropertyDescriptor.DisplayName;

                replyDictKey = tablename.ToUpper() + "_DISPNAME_" + desp.ToUpper();
                name = MessageClass.m_objLocalLibrary.GetString(replyDictKey, MessageClass.SELECTED_LANGUAGE);

                localizedName = name != null ? name : basePropertyDescriptor.DisplayName;
                return localizedName;
            }
        }

        public override string Category
        {
            get
            {
                if (localizedCategory == null)
                {
                    string tablename = "";
                    string name = null;
                    string replyDictKey = null;

                    if (tablename.Length == 0)
                        tablename = basePropertyDescriptor.ComponentType.Name;

                    replyDictKey = tablename.ToUpper() + "_CATEGORY_" + m_categoryname.ToUpper();

                    name = MessageClass.m_objLocalLibrary.GetString(replyDictKey, MessageClass.SELECTED_LANGUAGE);

                    localizedCategory = name != null ? name : "";
                }
                return localizedCategory;
            }
        }

        /// <summary>
        /// A GlobalizedPropertyAttribute on the property can supply its own table and description
        /// names for the key. The type check is exact, so subclasses of the attribute are ignored,
        /// and if several match, the last one wins. Empty values fall back to the type name and
        /// display name.
        /// </summary>
        public override string Description
        {
            get
            {

                string tablename = "";
                string desp = "";
                string name = null, replyDictKey = null;

                foreach (Attribute a in basePropertyDescriptor.Attributes)
                {
                    if (a.GetType().Equals(typeof(GlobalizedPropertyAttribute)))
                    {
                        desp = ((GlobalizedPropertyAttribute)a).Description;
                        tablename = ((GlobalizedPropertyAttribute)a).Table;
                    }
                }

                if (tablename.Length == 0)
                    tablename = basePropertyDescriptor.ComponentType.Name;
                if (desp.Length == 0)
                    desp = basePropertyDescriptor.DisplayName;

                replyDictKey = tablename.ToUpper() + "_DESCRIPTION_" + desp.ToUpper();

                name = MessageClass.m_objLocalLibrary.GetString(replyDictKey, MessageClass.SELECTED_LANGUAGE);

                // Missing text gives an empty description, not the wrapped descriptor's own
                // description.
                localizedDescription = name != null ? name : "";
                return localizedDescription;

            }
        }

        /// <summary>
        /// Reads and writes go to the wrapped descriptor unchanged.
        /// </summary>
        public override object GetValue(object component)
        {
            return this.basePropertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return this.basePropertyDescriptor.IsReadOnly; }
        }

        public override string Name
        {
            get { return this.basePropertyDescriptor.Name; }
        }

        public override Type PropertyType
        {
            get { return this.basePropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            this.basePropertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return this.basePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override void SetValue(object component, object value)
        {
            this.basePropertyDescriptor.SetValue(component, value);
        }
    }
}
