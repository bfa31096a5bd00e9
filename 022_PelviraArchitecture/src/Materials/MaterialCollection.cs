/*
 * Presents the material library as a collection of Material objects while holding no items itself.
 * Every read asks the library for its names and builds a new list of Material wrappers, so
 * enumeration, Count and CopyTo work on a snapshot taken at that call. Every write reads the full
 * list, edits it and hands the whole list back through SetMaterials. The indexer's setter replaces
 * a material as Remove followed by Add, and matching by name is ordinal throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/* Мультимодульное пространство имен Pelvira.Architecture. */
using Pelvira.Polynom;
using Pelvira.Architecture.Operations;

namespace Pelvira.Architecture.Materials
{
   // ========================================================================
   /// <summary> Коллекция материалов библиотеки. </summary>
   // ========================================================================
   [McNetType(TypeAccess.Internal, ModelType.User)]
   class MaterialCollection : IMaterialCollection
   {
      /// <summary>
      /// Each access builds a new MaterialLibrary, so nothing is cached here and each call sees
      /// what the library holds at that moment.
      /// </summary>
      private static MaterialLibrary MaterialLibrary => new MaterialLibrary();

      /// <summary>
      /// Materials follow the order of GetMaterialNames; a name whose TryGetMaterial fails is
      /// skipped, so the list can be shorter than the name list.
      /// </summary>
      private static List<Material> GetMaterials()
      {
         var materials = new List<Material>();
         var materialNames = MaterialLibrary.GetMaterialNames();
         foreach (var materialName in materialNames)
         {
            IMaterial material = null;
            if (MaterialLibrary.TryGetMaterial(materialName, ref material))
               materials.Add(new Material(material));
         }
         return materials;
      }

      public void Add(Material item)
      {
         // A null item, an empty name or a name already in the library is ignored without an
         // exception, so Add never creates a duplicate name.
         if (item == null)
            return;
         if (string.IsNullOrEmpty(item.Name))
            return;
         IMaterial material = null;
         if (MaterialLibrary.TryGetMaterial(item.Name, ref material))
            return;
         var materials = GetMaterials();
         materials.Add(item);
         MaterialLibrary.SetMaterials(ConvertMaterials(materials));
      }

      public void AddRange(IEnumerable<Material> items, bool bAddPostfix)
      {
         // Enumerates the input once; when items is null, materials is null too, which is why the
         // check looks at items first.
         var materials = items as Material[] ?? items?.ToArray();
         if (items == null || !materials.Any())
            return;
         // Counters start at 2 and persist for the whole call, so two incoming "Brick" items with
         // "Brick" already stored become "Brick2" and "Brick3"; the rename is written onto the
         // caller's object.
         var names = new Dictionary<string, int>();
         var targetMaterials = GetMaterials();
         foreach (var item in materials)
         {
            if (string.IsNullOrEmpty(item.Name))
               continue;
            // A renamed item such as "Brick2" skips counters whose names already exist.
            var existitem = targetMaterials.Any(material => String.Equals(material.Name, item.Name));
            // With bAddPostfix false, an incoming item whose name exists is dropped rather than
            // replacing the stored one.
            if (existitem)
            {
               if (!bAddPostfix)
                  continue;

               var baseName = item.Name;
               if (!names.ContainsKey(baseName))
                  names.Add(baseName, 2);
               do
                  item.Name = baseName + names[baseName]++;
               while (targetMaterials.Any(material => String.Equals(material.Name, item.Name)));
            }
            // Added to the working list at once, so later items in the same batch collide with it:
            // a second incoming "Stone" becomes "Stone2".
            targetMaterials.Add(item);
         }
         // The whole batch goes to the library in a single write.
         MaterialLibrary.SetMaterials(ConvertMaterials(targetMaterials) );
      }
      
      public bool Remove(Material item)
      {
         IMaterial material = null;
         // Succeeds only when the library reports the name; then the first snapshot entry with
         // that exact name is removed and the rest are written back.
         if (MaterialLibrary.TryGetMaterial(item.Name, ref material))
         {
            var materials = GetMaterials();
            for (int i = 0; i < materials.Count; i++)
            {
               if (String.Equals(materials[i].Name, item.Name))
               {
                  materials.RemoveAt(i);
                  break;
               }
            }
            MaterialLibrary.SetMaterials(ConvertMaterials(materials));
            return true;
         }
         return false;
      }

      public bool Contains(Material item)
      {
         var matnames = MaterialLibrary.GetMaterialNames();
         return matnames.Contains(item.Name);
      }

      public void Clear()
      {
         var materials = ConvertMaterials(new List<Material>());
         MaterialLibrary.SetMaterials(materials);
      }

      public void CopyTo(Material[] array, int arrayIndex)
      {
         GetMaterials().CopyTo(array, arrayIndex);
      }

      public IEnumerator<Material> GetEnumerator()
      {
         return GetMaterials().GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      /// <summary>
      /// Rebuilds the full snapshot on every read.
      /// </summary>
      public int Count => GetMaterials().Count;

      public bool IsReadOnly => false;

      /// <summary>
      /// Each success returns a newly built wrapper, so two lookups of one name give different
      /// objects.
      /// </summary>
      public bool TryGetMaterial(string materialName, out Material material)
      {
         var materials = GetMaterials();
         foreach (var item in materials)
         {
            if (String.Equals(item.Name, materialName))
            {
               material = item;

               return true;
            }
         }

         material = null;
         return false;
      }

      public Material this[string materialName]
      {
         get
         {
            if (TryGetMaterial(materialName, out Material material))
               return material;
            else
               return null;
         }
         set
         {
            // Assigning null removes the stored entries with that name.
            if (value == null)
            {
               var materials = GetMaterials();
               foreach (var item in materials)
               {
                  if (String.Equals(item.Name, materialName))
                     Remove(item);
               }
            }
            else
            {
               // The key must equal value.Name; Remove then frees the name, so the following Add
               // stores value instead of ignoring it as a duplicate.
               if (!String.Equals(materialName, value.Name))
               {
                  throw new ArgumentOutOfRangeException(
                     $"Попытка установить материал с именем \"{value.Name}\" в библиотеку материалов с именем \"{materialName}\"."
                     );
               }
               Remove(value);
               Add(value);
            }
         }
      }

      /// <summary>
      /// Puts the materials in the List&lt;IMaterial&gt; form that SetMaterials takes.
      /// </summary>
      private static List<IMaterial> ConvertMaterials(IEnumerable<Material> materials)
      {
         return materials.Select(material => (IMaterial)material).ToList();
      }
   }
}
