/*
 * Keeps the ordered material layers of a wall or slab. Each change first asks the inherited
 * TrySet; when it returns false nothing changes and no event is raised, otherwise the list is
 * edited and CollectionChanged reports what was added, removed or reset. Serialization writes a
 * version pair, a layer count and six values per layer under keys ending in the layer index.
 * Deserialization reads those keys back, appends the layers to the list without raising events,
 * and looks up each material by name in the library.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Pelvira.Geometry;
using Pelvira.Polynom;

/* Мультимодульное пространство имен Pelvira.Architecture. */
using Pelvira.Architecture.Operations;

namespace Pelvira.Architecture.Materials
{
   // ========================================================================
   /// <summary> Коллекция слоев стен или плит. </summary>
   // ========================================================================
   [McNew(typeof(MaterialLayerCollection), "{767BC4F9-9A6C-4E76-A80D-CBCB6E068C31}")]
   [McNetType(TypeAccess.Internal, ModelType.User)]
   class MaterialLayerCollection : MaterialLayerCollectionBase, IMcSerializable
   {
      /// <summary>
      /// Written with each save; loading accepts only major version 1, and the minor version is
      /// read without being checked.
      /// </summary>
      private const int MajorVersion = 1;
      private const int MinorVersion = 1;

      public override MaterialLayer this[int index]
      {
         get => _items[index];
         set
         {
            var old = _items[index];
            // Assigning the same instance changes nothing; otherwise handlers get an Add for the
            // new layer followed by a Remove for the old one.
            if (!ReferenceEquals(old, value) && TrySet())
            {
               _items[index] = value;

               OnCollectionChanged(new CollectionChangedEventArgs<MaterialLayer>(CollectionChangedAction.Add, value));
               OnCollectionChanged(new CollectionChangedEventArgs<MaterialLayer>(CollectionChangedAction.Remove, old));
            }
         }
      }

      public override int Count => _items.Count;

      public override void Add(MaterialLayer item)
      {
         // Null layers are ignored by Add and Insert without an exception.
         if (item == null)
            return;
         if (TrySet())
         {
            _items.Add(item);

            OnCollectionChanged(new CollectionChangedEventArgs<MaterialLayer>(CollectionChangedAction.Add, item));
         }
      }

      public override void Insert(int index, MaterialLayer item)
      {
         if (item == null)
            return;
         if (TrySet())
         {
            _items.Insert(index, item);

            OnCollectionChanged(new CollectionChangedEventArgs<MaterialLayer>(CollectionChangedAction.Add, item));
         }
      }

      public override void Clear()
      {
         if (TrySet())
         {
            _items.Clear();

            OnCollectionChanged(new CollectionChangedEventArgs<MaterialLayer>(CollectionChangedAction.Reset));
         }
      }

      public override void RemoveAt(int index)
      {
         // The index is checked before TrySet, so an index outside 0..Count-1 throws even when
         // changes would be refused.
         if (index < 0 || index >= _items.Count)
            throw new ArgumentOutOfRangeException(nameof(index));

         if (TrySet())
         {
            var item = _items[index];

            _items.RemoveAt(index);

            OnCollectionChanged(new CollectionChangedEventArgs<MaterialLayer>(CollectionChangedAction.Remove, item));
         }
      }

      public override void AddRange(IEnumerable<MaterialLayer> items)
      {
         if (items == null)
            return;
         if (TrySet())
         {
            // Elements are not checked for null here, and one Add event carries the whole sequence
            // rather than one per layer.
            _items.AddRange(items);

            OnCollectionChanged(new CollectionChangedEventArgs<MaterialLayer>(CollectionChangedAction.Add, items));
         }
      }

      public override string ToString()
      {
         return ARRoot.GenerateMaterialCollectionName(this);
      }

      public override IEnumerator<MaterialLayer> GetEnumerator()
      {
         return _items.GetEnumerator();
      }

      /// <summary>
      /// Keys are "Major", "Minor", "LayerCount", then six per layer such as "LayerColor0", so two
      /// layers make fifteen entries.
      /// </summary>
      public hresult OnMcSerialization(McSerializationInfo info)
      {
         info.Add("Major", MajorVersion);
         info.Add("Minor", MinorVersion);
         info.Add("LayerCount", Count);
         for (int layerIndex = 0; layerIndex < Count; layerIndex++)
            SerializeLayer(info, layerIndex);
         return hresult.S_OK;
      }

      public hresult OnMcDeserialization(McSerializationInfo info)
      {
         // Both version values must be present; a major version other than 1 fails.
         if (!info.GetValue("Major", out int major) || !info.GetValue("Minor", out int minor))
            return hresult.E_FAIL;
         if (major == 1)
         {
            if (!info.GetValue("LayerCount", out int layerCount))
               return hresult.E_FAIL;
            // Layers are appended after any already in the list, bypassing TrySet and events; if a
            // later layer fails, the ones read before it stay added.
            for (int layerIndex = 0; layerIndex < layerCount; layerIndex++)
            {
               var layer = DeserializeLayer(info, layerIndex);
               if (layer == null)
                  return hresult.E_FAIL;
               _items.Add(layer);
            }
            return hresult.S_OK;
         }
         return hresult.E_FAIL;
      }

      private void SerializeLayer(McSerializationInfo info, int layerIndex)
      {
         var layer = this[layerIndex];
         info.Add("LayerColor" + layerIndex, layer.Color);
         // The flag tells the reader whether to create an EntityGeometry before reading
         // "LayerHatch"; the hatch entry is written even when it is null.
         info.Add("LayerHasHatch" + layerIndex, layer.Hatch != null);
         info.Add("LayerHatch" + layerIndex, layer.Hatch);
         // Only the material's name is stored, and a layer without a material writes a null name.
         info.Add("LayerMaterialName" + layerIndex, layer.Material?.Name);
         info.Add("LayerPriority" + layerIndex, layer.Priority);
         info.Add("LayerWidth" + layerIndex, layer.Width);
      }

      private MaterialLayer DeserializeLayer(McSerializationInfo info, int layerIndex)
      {
         // Reads the same index-suffixed keys SerializeLayer writes; any missing value makes the
         // whole layer null.
         if (!info.GetValue("LayerColor" + layerIndex, out Color color))
            return null;
         if (!info.GetValue("LayerHasHatch" + layerIndex, out bool hasHatch))
            return null;
         EntityGeometry hatch;
         if (hasHatch)
         {
            // GetObject fills this pre-created object instead of returning a new one.
            hatch = new EntityGeometry();
            if (!info.GetObject("LayerHatch" + layerIndex, hatch))
               return null;
         }
         else
         {
            hatch = null;
         }
         if (!info.GetValue("LayerMaterialName" + layerIndex, out string materialName))
            return null;
         Material material;
         if (materialName != null)
         {
            // A name absent from the library still gives the layer a Material carrying that name,
            // so the name survives the next save.
            if (!MaterialLibrary.Materials.TryGetMaterial(materialName, out material))
            {
               material = new Material(materialName);
            }
         }
         else
         {
            material = null;
         }
         if (!info.GetValue("LayerPriority" + layerIndex, out int priority))
            return null;
         if (!info.GetValue("LayerWidth" + layerIndex, out double width))
            return null;

         return new MaterialLayer()
         {
            Width = width,
            Priority = priority,
            Material = material,
            Color = color,
            Hatch = hatch
         };
      }

      /// <summary>
      /// The only storage for layers; the indexer, enumerator and serialization all read it
      /// directly.
      /// </summary>
      private readonly List<MaterialLayer> _items = new List<MaterialLayer>();
   }
}
