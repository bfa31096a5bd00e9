/*
 * Links each registered style category to its string key, entity type, layered flag and database
 * data type. The static constructor fills three dictionaries once, and all three share one Info
 * record per category. Extension methods look a category up by enum value, by string or by an
 * entity's exact runtime type. They fall back to null, 0 or StyleCategory.None when nothing is
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira.DatabaseServices;

namespace Pelvira.Architecture
{
    static class StyleCategoryTools
    {
        /// <summary>
        /// Because the maps share a single record per category, a lookup by any key returns the
        /// same data.
        /// </summary>
        private class Info 
        {
            public Info(StyleCategory category, string categoryString, Type mcEntityType, bool isLayered, int dbDataType)
            {
                Category = category;
                CategoryString = categoryString;
                McEntityType = mcEntityType;
                IsLayered = isLayered;
                DbDataType = dbDataType;
            }

            public StyleCategory Category { get; private set; }
            public string CategoryString { get; private set; }
            public Type McEntityType { get; private set; }
            public bool IsLayered { get; private set; }
            public int DbDataType { get; set; }
        }

        /// <summary>
        /// The maps are written only during static construction. Calling AddMapItem twice with the
        /// same key would silently replace the earlier entry.
        /// </summary>
        static readonly Dictionary<StyleCategory, Info> _CategoryToInfoMap = new Dictionary<StyleCategory, Info>();
        static readonly Dictionary<string, Info> _StringToInfoMap = new Dictionary<string, Info>();
        static readonly Dictionary<Type, Info> _McEntityTypeToInfoMap = new Dictionary<Type, Info>();


        static StyleCategoryTools()
        {
            // Six categories are registered, and only wall, slab and roof are layered. The last
            // argument is stored as-is and returned by GetDbDataType.
            AddMapItem<McPTWall>(StyleCategory.Wall, "wall", true, 671);
            AddMapItem<McSlab>(StyleCategory.Slab, "slab", true, 677);
            AddMapItem<McRoof>(StyleCategory.Roof, "roof", true, 678);
            AddMapItem<McPTWindow>(StyleCategory.Window, "window", false, 670);
            AddMapItem<McPTDoor>(StyleCategory.Door, "door", false, 680);
            AddMapItem<McPTColumn>(StyleCategory.Column, "column", false, 675);
        }

        private static void AddMapItem<TMcEntity>(StyleCategory category, string categoryString, bool isLayered, int dbDataType) where TMcEntity : McEntity
        {
            Type mcEntityType = typeof(TMcEntity);
            Info info = new Info(category, categoryString, mcEntityType, isLayered, dbDataType);
            _CategoryToInfoMap[category] = info;
            _StringToInfoMap[categoryString] = info;
            _McEntityTypeToInfoMap[mcEntityType] = info;
        }

        public static IEnumerable<StyleCategory> StyleCategories
        {
            get
            {
                return _CategoryToInfoMap.Keys;
            }
        }

        public static IEnumerable<StyleCategory> MaterialCategories
        {
            get
            {
                // With the current registrations this yields Wall, Slab and Roof.
                return from kvp in _CategoryToInfoMap where kvp.Value.IsLayered select kvp.Key;
            }
        }

        public static int GetDbDataType(this StyleCategory category)
        {
            return _CategoryToInfoMap.TryGetValue(category, out Info info) ? info.DbDataType : 0;
        }

        public static string AsString(this StyleCategory category)
        {
            return _CategoryToInfoMap.TryGetValue(category, out Info info) ? info.CategoryString : null;
        }

        /// <summary>
        /// The string lookup is case-sensitive, so "wall" gives Wall but "Wall" gives None. A null
        /// string throws, as Dictionary lookups do.
        /// </summary>
        public static StyleCategory From(string categoryString)
        {
            return _StringToInfoMap.TryGetValue(categoryString, out Info info) ? info.Category : StyleCategory.None;
        }

        /// <summary>
        /// Scans the layered categories on every call. The result matches the IsLayered flag of a
        /// registered category and is false for one that is not registered.
        /// </summary>
        public static bool IsLayeredObjectCategory(this StyleCategory category)
        {
            return MaterialCategories.Contains(category);
        }

        /// <summary>
        /// A fixed list that does not depend on the maps.
        /// </summary>
        public static bool IsTemplated(this StyleCategory category)
        {
            return category == StyleCategory.Door ||
                   category == StyleCategory.Window ||
                   category == StyleCategory.Column;
        }

        public static Type GetMcEntityType(this StyleCategory category)
        {
            return _CategoryToInfoMap.TryGetValue(category, out Info info) ? info.McEntityType : null;
        }

        /// <summary>
        /// Matches only the exact runtime type, so a subclass of a registered entity type yields
        /// None.
        /// </summary>
        public static StyleCategory GetCategory(this McEntity entity)
        {
            if (entity == null)
            {
                return StyleCategory.None;
            }

            return _McEntityTypeToInfoMap.TryGetValue(entity.GetType(), out Info info) ? info.Category : StyleCategory.None;
        }

        /// <summary>
        /// Resolves through the entity the database object holds, and returns None for a null
        /// database entity.
        /// </summary>
        public static StyleCategory GetCategory(this McDbEntity dbEntity)
        {
            if (dbEntity == null)
            {
                return StyleCategory.None;
            }

            return GetCategory(dbEntity.Entity);
        }
    }
}
