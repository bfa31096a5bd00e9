/*
 * Models one BCF topic: its metadata, its comments keyed by Guid, its snapshots keyed by name and
 * its viewpoints keyed by Guid. AssignedTo, Priority, TopicStatus and TopicType follow one shared
 * rule. A blank value is ignored, and a new value is first added to the matching choice list from
 * XsdConverter and then stored, so those lists grow with whatever values topics carry. Comments
 * get this topic as parent through the Comments setter or through the constructor's
 * CollectionChanged handler. The parent project, the choice lists, the undo copy and the modified
 * flag are JsonIgnore, so Newtonsoft.Json does not write them.
 */
using System;
using System.Linq;
using System.Windows;

using Newtonsoft.Json;

namespace BcfElementClasses
{
   [Serializable]
   public class CustomTopic : TreeElement
   {
      private CustomBcf m_parentBcf = null;
      [JsonIgnore]
      public CustomBcf ParentBcf
      {
         get => m_parentBcf;
         set
         {
            // Set once. The project's Topics handling assigns it, and later assignments are
            // ignored while a project is held.
            if (m_parentBcf == null)
            {
               m_parentBcf = value;
            }
         }
      }

      private string m_assignedTo = null;
      public string AssignedTo
      {
         get => m_assignedTo;
         set
         {
            // A null or whitespace value is ignored, so this setter can never clear the assignee.
            // A value not yet in AssignedToValues is first added with itself as both key and
            // value. For example, setting "QA" while the list holds only "Design" appends "QA" and
            // grows the list from 1 to 2 entries. A value already present is not added again,
            // because ItemsAdd would reject the duplicate key anyway.
            if (!string.IsNullOrWhiteSpace(value) && m_assignedTo != value)
            {
               if (!AssignedToValues.ItemsContains(value))
               {
                  AssignedToValues.ItemsAdd(value, value);
               }
               m_assignedTo = value;
            }
         }
      }

      private DateTime? m_dueDate = null;
      public DateTime? DueDate
      {
         get => m_dueDate;
         set
         {
            if (!m_dueDate.Equals(value))
            {
               m_dueDate = value;
            }
         }
      }

      /// <summary>
      /// Reads through to XsdConverter.AssignedToValues on every access and holds no list of its
      /// own, so additions made by the setter above land in that collection.
      /// </summary>
      [JsonIgnore]
      public LorraLix.BcfWpf.ObservableDictionary<string, string> AssignedToValues => BcfWpf.XsdConverter.AssignedToValues;
      
      private string m_bimSnippet;
      public string BimSnippet
      {
         get => m_bimSnippet;
         set
         {
            if (m_bimSnippet != value)
            {
               m_bimSnippet = value;
            }
         }
      }
      
      private string m_creationAuthor = null;
      public string CreationAuthor
      {
         get => m_creationAuthor;
         set
         {
            if (m_creationAuthor != value)
            {
               m_creationAuthor = value;
            }
         }
      }

      private DateTime? m_CreationDate = null;
      public DateTime? CreationDate
      {
         get => m_CreationDate;
         set
         {
            if (!m_CreationDate.Equals(value))
            {
               m_CreationDate = value;
            }
         }
      }

      private string m_description = null;
      public string Description
      {
         get => m_description;
         set
         {
            if (m_description != value)
            {
               m_description = value;
            }
         }
      }

      private Guid m_guid = Guid.NewGuid();
      public Guid Guid
      {
         get => m_guid;
         set
         {
            if (!m_guid.Equals(value))
            {
               m_guid = value;
            }
         }
      }

      private int? m_index = null;
      public int? Index
      {
         get => m_index;
         set
         {
            // Comparing nullable ints is lifted: null equals null, and null differs from any
            // number, so switching between null and a number stores the new value.
            if (m_index != value)
            {
               m_index = value;
            }
         }
      }

      private string m_modifiedAuthor = null;
      public string ModifiedAuthor
      {
         get => m_modifiedAuthor;
         set
         {
            if (m_modifiedAuthor != value)
            {
               m_modifiedAuthor = value;
            }
         }
      }

      private DateTime? m_modifiedDate = null;
      public DateTime? ModifiedDate
      {
         get => m_modifiedDate;
         set
         {
            if (!m_modifiedDate.Equals(value))
            {
               m_modifiedDate = value;
            }
         }
      }

      private string m_priority = null;
      public string Priority
      {
         get => m_priority;
         set
         {
            // Same rule as AssignedTo: a blank value is ignored, and an unknown priority is added
            // to PriorityValues before it is stored.
            if (!string.IsNullOrWhiteSpace(value) && m_priority != value)
            {
               if (!PriorityValues.ItemsContains(value))
               {
                  PriorityValues.ItemsAdd(value, value);
               }
               m_priority = value;
            }
         }
      }

      [JsonIgnore]
      public LorraLix.BcfWpf.ObservableDictionary<string, string> PriorityValues => BcfWpf.XsdConverter.PriorityValues;
      
      private string m_referenceLink = null;
      public string ReferenceLink
      {
         get => m_referenceLink;
         set
         {
            if (m_referenceLink != value)
            {
               m_referenceLink = value;
            }
         }
      }

      private string m_title = string.Empty;
      public string Title
      {
         get => m_title;
         set
         {
            if (m_title != value)
            {
               m_title = value;
            }
         }
      }

      private string m_stage = String.Empty;
      public string Stage
      {
         get => m_stage;
         set
         {
            if (m_stage != value)
            {
               m_stage = value;
            }
         }
      }

      private string m_topicStatus = null;
      public string TopicStatus
      {
         get => m_topicStatus;
         set
         {
            // Same rule as AssignedTo: a blank value is ignored, and an unknown status is added to
            // TopicStatusValues before it is stored.
            if (!string.IsNullOrWhiteSpace(value) && m_topicStatus != value)
            {
               if (!TopicStatusValues.ItemsContains(value))
               {
                  TopicStatusValues.ItemsAdd(value, value);
               }
               m_topicStatus = value;
            }
         }
      }

      [JsonIgnore]
      public LorraLix.BcfWpf.ObservableDictionary<string, string> TopicStatusValues => BcfWpf.XsdConverter.TopicStatusValues;
      
      private string m_topicType = null;
      public string TopicType
      {
         get => m_topicType;
         set
         {
            // Same rule as AssignedTo: a blank value is ignored, and an unknown type is added to
            // TopicTypeValues before it is stored.
            if (!string.IsNullOrWhiteSpace(value) && m_topicType != value)
            {
               if (!TopicTypeValues.ItemsContains(value))
               {
                  TopicTypeValues.ItemsAdd(value, value);
               }
               m_topicType = value;
            }
         }
      }

      [JsonIgnore]
      public LorraLix.BcfWpf.ObservableDictionary<string, string> TopicTypeValues => BcfWpf.XsdConverter.TopicTypeValues;
      
      private string m_labels;
      public string Labels
      {
         get => m_labels;
         set
         {
            if (m_labels != value)
            {
               m_labels = value;
            }
         }
      }

      private LorraLix.BcfWpf.ObservableDictionary<Guid, CustomComment> m_comments
         = new LorraLix.BcfWpf.ObservableDictionary<Guid, CustomComment>();

      public LorraLix.BcfWpf.ObservableDictionary<Guid, CustomComment> Comments
      {
         get => m_comments;
         set
         {
            // Assigning the same instance does nothing. A different collection replaces the field,
            // and each comment in it gets this topic as ParentTopic, unless the comment already
            // has a parent.
            if (m_comments == null || m_comments != value)
            {
               m_comments = value;
               //Установка родительского топика для комментариев
               foreach (CustomComment comment in m_comments)
               {
                  comment.ParentTopic = this;
               }
            }
         }
      }

      private LorraLix.BcfWpf.ObservableDictionary<String, byte[]> m_snapshots
         = new LorraLix.BcfWpf.ObservableDictionary<String, byte[]>();
      /// <summary>
      /// Снапшоты. Объект привязки: имя снапшота, значение: массив байт.
      /// </summary>
      public LorraLix.BcfWpf.ObservableDictionary<String, byte[]> Snapshots
      {
         get => m_snapshots;
         set
         {
            // Unlike Viewpoints, this setter replaces the whole collection instance when the
            // contents differ. Pairs are compared with the default equality for KeyValuePair, so
            // byte arrays count as equal only if they are the same array object.
            if (!m_snapshots.SequenceEqual(value))
            {
               m_snapshots = value;
            }
         }
      }
      
      private LorraLix.BcfWpf.ObservableDictionary<Guid, CustomViewpoint> m_viewpoints
         = new LorraLix.BcfWpf.ObservableDictionary<Guid, CustomViewpoint>();
      /// <summary>
      /// Коллекция точек обзора
      /// </summary>
      public LorraLix.BcfWpf.ObservableDictionary<Guid, CustomViewpoint> Viewpoints
      {
         get => m_viewpoints;
         set
         {
            // Clears and refills the existing instance, so bindings keep the same object. Each
            // viewpoint is keyed by its ID, and a repeated ID is dropped by ItemsAdd.
            if (!m_viewpoints.SequenceEqual(value))
            {
               m_viewpoints.ItemsClear();
               foreach (CustomViewpoint customViewpoint in value)
               {
                  m_viewpoints.ItemsAdd(customViewpoint.ID, customViewpoint);
               }
            }
         }
      }

      /// <summary>
      /// Only the topic's creator, matched as an exact case-sensitive string against the current
      /// user name, passes. A null CreationAuthor always gives false.
      /// </summary>
      [JsonIgnore]
      public bool IsEditAllow => CreationAuthor == Environment.UserName;
      
      /// <summary>
      /// Элемент с начальным состоянием для отмены изменений
      /// </summary>
      [JsonIgnore]
      public CustomTopic StoredTopic
      {
         get => m_storedTopic;
         set
         {
            // Raises PropertyChanged for StoredTopic when the copy is replaced, so views bound to
            // it are notified.
            if (m_storedTopic == null || m_storedTopic != value)
            {
               m_storedTopic = value;
               RaisePropertyChanged<CustomTopic>(this, () => StoredTopic);
            }
         }
      }
      private CustomTopic m_storedTopic = null;

      /// <summary>
      /// Флаг определющий, менял ли пользователь элемент
      /// </summary>
      [JsonIgnore]
      public bool IsModifiedByUser
      {
         get => m_isModifiedByUser;
         set
         {
            if (m_isModifiedByUser != value)
            {
               m_isModifiedByUser = value;
            }
         }
      }
      private bool m_isModifiedByUser = false;

      /// <summary>
      /// Конструктор
      /// </summary>
      public CustomTopic() : base()
      {
         // Each new topic starts with its own Guid and an empty title. Loaded data can overwrite
         // both through their setters.
         m_guid = Guid.NewGuid();
         m_title = string.Empty;
         // Stamps this topic as parent on every comment added to the starting Comments collection.
         // Remove events carry a null NewItems and are skipped.
         Comments.CollectionChanged += (s, e) =>
         {
            if (e != null)
            {
               if (e.NewItems != null)
               {
                  foreach (var newItem in e.NewItems)
                  {
                     ((CustomComment)newItem).ParentTopic = this;
                  }
               }
            }
         };
      }

      /// <summary>
      /// Returns the title, so anything that shows the topic through ToString shows its title. A
      /// new topic shows an empty string.
      /// </summary>
      public override string ToString()
      {
         return m_title;
      }
   }
}
