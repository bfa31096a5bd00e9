/*
 * Holds one BCF project for the tree: its caption, import path, version, adapter, a write flag and
 * the topics, kept in an ObservableDictionary keyed by Guid. Each topic gets its ParentBcf
 * back-reference in one of two ways. The Topics setter stamps every topic in a newly assigned
 * collection. The constructor's CollectionChanged handler stamps each topic added later to the
 * starting collection. CustomTopic.ParentBcf keeps only its first non-null value, so a topic that
 * already has an owner keeps that owner.
 */
using System;
using System.Windows;

using BcfAdapter;

namespace BcfElementClasses
{
   [Serializable]
   public class CustomBcf : TreeElement
   {
      private BcfWpf.BcfDocRep m_parentDocRep = null; // Документ описывающий BCF проект
      private string m_caption = null; // Название проекта из файла .bcfp.
      private string m_sessionImportPath = null; // Путь откуда импортирован проект BCF.
      private string m_version = null; // Версия проекта BCF
      private XbimBcfAdapter m_adapter = null;
      private bool m_isNeedToWrite = false;

      public BcfWpf.BcfDocRep ParentDocRep
      {
         get => m_parentDocRep;
         // Only the first non-null assignment is kept. Later assignments, including null, are
         // ignored without error, so the project stays bound to the first document it was given.
         set
         {
            if (m_parentDocRep == null)
            {
               m_parentDocRep = value;
            }
         }
      }
      public string Caption
      {
         get => m_caption;
         set
         {
            if (m_caption != value)
            {
               m_caption = value;
            }
         }
      }
      public string SessionImportPath
      {
         get => m_sessionImportPath;
         set
         {
            if (m_sessionImportPath != value)
            {
               m_sessionImportPath = value;
            }
         }
      }
      public string Version
      {
         get => m_version;
         set
         {
            if (m_version != value)
            {
               m_version = value;
            }
         }
      }

      private LorraLix.BcfWpf.ObservableDictionary<Guid, CustomTopic> m_topics
         = new LorraLix.BcfWpf.ObservableDictionary<Guid, CustomTopic>();
      /// <summary>
      /// Коллекция топиков
      /// </summary>
      public LorraLix.BcfWpf.ObservableDictionary<Guid, CustomTopic> Topics
      {
         get => m_topics;
         set
         {
            // Assigning the same instance does nothing. Assigning a different collection replaces
            // the field, and every topic in it is then given this project as parent.
            if (m_topics == null || m_topics != value)
            {
               m_topics = value;
               //Установка родительского BCF проекта для топиков
               foreach (CustomTopic topic in m_topics)
               {
                  topic.ParentBcf = this;
               }
            }
         }
      }

      public XbimBcfAdapter Adapter
      {
         get => m_adapter;
         set
         {
            if (m_adapter == null || m_adapter != value)
            {
               m_adapter = value;
            }
         }
      }
      public bool IsNeedToWrite
      {
         get => m_isNeedToWrite;
         set
         {
            if (m_isNeedToWrite != value)
            {
               m_isNeedToWrite = value;
            }
         }
      }

      public CustomBcf() : base()
      {
         // ItemsAdd and ItemsInsert both go through ObservableCollection Add or Insert, so each
         // topic added to the starting collection gets this project as ParentBcf. Removals raise
         // events whose NewItems is null, so they are skipped.
         Topics.CollectionChanged += (s, e) =>
         {
            if (e != null)
            {
               if (e.NewItems != null)
               {
                  foreach (var newItem in e.NewItems)
                  {
                     ((CustomTopic)newItem).ParentBcf = this;
                  }
               }
            }
         };
      }
   }
}
