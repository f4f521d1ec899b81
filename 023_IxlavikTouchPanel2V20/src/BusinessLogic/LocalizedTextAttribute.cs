using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// A attribute class which define localizable keys for admin object category, name and description
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
    public class LocalizedTextAttribute : Attribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strNameKey">Name key (optionally prepended by > characters defining indentation)</param>
        /// <param name="strCategoryKey">Category key - optionally prepended by "nnnn|": defines the group index</param>
        /// <param name="strDescriptionKey">Description key</param>
        public LocalizedTextAttribute(string strNameKey, string strCategoryKey, string strDescriptionKey)
        {
            // The name and category are parsed into separate fields. The raw strings are not kept.
            ParseNameKey(strNameKey);
            ParseCategoryKey(strCategoryKey);
            m_strDescriptionKey = strDescriptionKey;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strNameKey">Name key (optionally prepended by > characters defining indentation)</param>
        /// <param name="strCategoryKey">Category key - optionally prepended by "nnnn|": defines the group index</param>
        public LocalizedTextAttribute(string strNameKey, string strCategoryKey)
        {
            ParseNameKey(strNameKey);
            ParseCategoryKey(strCategoryKey);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strNameKey">Name key (optionally prepended by > characters defining indentation)</param>
        public LocalizedTextAttribute(string strNameKey)
        {
            ParseNameKey(strNameKey);
            // Without a category, CategoryKey stays null and the index is -1.
            this.m_sdwCategoryIndex = -1;
        }

        /// <summary>
        /// Property: Name
        /// </summary>
        public string NameKey { get { return m_strNameKey; } }

        /// <summary>
        /// Property: Name indent (0 = topmost, 1 = sub, ...)
        /// </summary>
        public int NameIndentation { get { return m_sdwNameIndentation; } }

        /// <summary>
        /// Property: Category
        /// </summary>
        public string CategoryKey { get { return m_strCategoryKey; } }

        /// <summary>
        /// Property: Index (in Category list) or -1 if unused
        /// </summary>
        public int CategoryIndex { get { return m_sdwCategoryIndex; } }

        /// <summary>
        /// Property: Description
        /// </summary>
        public string DescriptionKey { get { return m_strDescriptionKey; } }

        #region Internal helper functions and state
        /// <summary>
        /// Find and interpret name indentation markers (>)
        /// </summary>
        /// <param name="strNameKey"></param>
        private void ParseNameKey(string strNameKey)
        {
            m_strNameKey = strNameKey;
            m_sdwNameIndentation = 0;
            if (m_strNameKey != null)
            {
                // Each leading '>' adds one indentation level and is removed from the key.
                // Example: ">>Foo" gives key "Foo" and indentation 2.
                while (m_strNameKey.Length > 0 && m_strNameKey[0] == '>')
                {
                    m_strNameKey = m_strNameKey.Substring(1);
                    m_sdwNameIndentation++;
                }
            }
        }
        /// <summary>
        /// Find and interpret category index marker (|)
        /// </summary>
        /// <param name="strCategoryKey"></param>
        private void ParseCategoryKey(string strCategoryKey)
        {
            // strCategoryKey must not be null. Everything before the first '|' must parse as an
            // integer. Example: "0003|General" gives index 3 and key "General".
            int sdwIdx = strCategoryKey.IndexOf('|');
            if (sdwIdx >= 0)
            {
                // Convert.ToInt32 throws on non-numeric text. An empty prefix such as "|Foo"
                // becomes 0, not -1.
                m_sdwCategoryIndex = Convert.ToInt32(strCategoryKey.Substring(0, sdwIdx));
                m_strCategoryKey = strCategoryKey.Substring(sdwIdx + 1);
            }
            else
            {
                m_strCategoryKey = strCategoryKey;
                m_sdwCategoryIndex = -1;
            }
        }
        #endregion
        #region Internal state
        /// <summary>
        /// Name key
        /// </summary>
        private string m_strNameKey;

        /// <summary>
        /// Name indentation
        /// </summary>
        private int m_sdwNameIndentation;

        /// <summary>
        /// Category key
        /// </summary>
        private string m_strCategoryKey;

        /// <summary>
        /// Index into Category group list (from m_strCategoryKey, if given)
        /// </summary>
        private int m_sdwCategoryIndex;

        /// <summary>
        /// Description
        /// </summary>
        private string m_strDescriptionKey;
        #endregion
    }
}
