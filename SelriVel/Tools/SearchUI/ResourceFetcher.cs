using System;
using System.Reflection;

/// <summary>
/// Provided methods to fetch resource string value
/// </summary>
namespace SelriVel.Tools.SearchUI
{
    public class ResourceFetcher
    {
        string CLASS_NAME = "ResourceFetcher";
        /// <summary>
        /// retrieve value form resource file for provided key
        /// </summary>
        /// <param name="p_name">Resource File Key</param>
        /// <returns>returns value for provided key</returns>
        public static string GetString(string p_name)
		{
			string l_szOut = string.Empty;

			// Without a loaded library the result stays empty instead of throwing.
			if (MessageClass.m_objLocalLibrary != null)
				l_szOut = MessageClass.m_objLocalLibrary.GetString(p_name, MessageClass.SELECTED_LANGUAGE);

			return l_szOut;
		}

		/// <summary>
		/// retrieve value form resource file for provided key
		/// </summary>
		/// <param name="p_name">Resource File Key</param>
		/// <returns>returns value for provided key</returns>
		public static string GetStringValue(string p_name)
		{
			string l_szOut = string.Empty;

			if (MessageClass.m_objLocalLibrary != null)
				l_szOut = MessageClass.m_objLocalLibrary.GetString(tryGetFieldValue(p_name), MessageClass.SELECTED_LANGUAGE);

			return l_szOut;
		}

		/// <summary>
		/// Return field value for provided field key.
		/// </summary>
		/// <param name="p_fieldName">Field Key</param>
		/// <returns>returns field value</returns>
		protected static string tryGetFieldValue(String p_fieldName)
		{
			ResourceMapper l_objResourceMapper = null;
			String l_szFieldName = string.Empty;
			try
			{
				l_objResourceMapper = new ResourceMapper();
				// GetField with no binding flags finds only public fields, matched by exact case;
				// a null name throws and is logged, leaving the empty result.
				FieldInfo l_objFieldInfo = l_objResourceMapper.GetType().GetField(p_fieldName);

				if (null != l_objFieldInfo &&
					string.Equals(p_fieldName, l_objFieldInfo.Name, StringComparison.OrdinalIgnoreCase))
				{
					// The mapped field's value is used as the resource key; a null field value
					// becomes an empty string.
					l_szFieldName = Convert.ToString(l_objFieldInfo.GetValue(l_objResourceMapper));
				}
			}
			catch (Exception l_objException)
			{
				// Any failure is logged and swallowed, so callers receive an empty key rather than
				// an exception.
				SearchUserControl.LogError(MethodBase.GetCurrentMethod().DeclaringType.Name, "tryGetFieldValue", l_objException);
			}
			finally
			{
				l_objResourceMapper = null;
			}

			return l_szFieldName;
		}
    }
}
