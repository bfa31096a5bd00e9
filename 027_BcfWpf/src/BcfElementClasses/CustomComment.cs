/*
 * Models one comment on a topic: its text, author, dates, status, the Guid of its topic and its
 * own viewpoints, plus state used only while editing. CustomTopic sets the parent topic when the
 * comment enters that topic's Comments collection. The parent topic, the cached viewpoint, the
 * undo copy and the modified flag are marked JsonIgnore, so Newtonsoft.Json leaves them out. A new
 * comment takes the current user name as author and the current UTC time as date. IsEditAllow
 * compares that author with the user who is running the program.
 */
using System;
using System.Linq;
using System.Windows;

using Newtonsoft.Json;

namespace BcfElementClasses
{
   [Serializable]
   public class CustomComment : TreeElement
   {
      private CustomTopic m_parentTopic = null;
      [JsonIgnore]
      public CustomTopic ParentTopic
      {
         get => m_parentTopic;
         set
         {
            // Set once: the owning topic's collection handler sets this, and any later assignment
            // is ignored while a parent is already held.
            if (m_parentTopic == null)
            {
               m_parentTopic = value;
            }
         }
      }
      
      private string m_comment = string.Empty;
      public string Comment
      {
         get => m_comment;
         set
         {
            if (m_comment != value)
            {
               m_comment = value;
            }
         }
      }
      
      /// <summary>
      /// Defaults to Environment.UserName when the comment is created. If loaded data puts another
      /// name here, IsEditAllow becomes false for the current user.
      /// </summary>
      private string m_author = Environment.UserName;
      public string Author
      {
         get => m_author;
         set
         {
            if (m_author != value)
            {
               m_author = value;
            }
         }
      }
      
      /// <summary>
      /// Creation time in UTC. Loaded data replaces it through the setter.
      /// </summary>
      private DateTime m_date = DateTime.UtcNow;
      public DateTime Date
      {
         get => m_date;
         set
         {
            if (!m_date.Equals(value))
            {
               m_date = value;
            }
         }
      }
      
      /// <summary>
      /// Each instance starts with a fresh Guid unless the setter assigns another one.
      /// </summary>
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

      private string m_status = string.Empty;
      public string Status
      {
         get => m_status;
         set
         {
            if (m_status != value)
            {
               m_status = value;
            }
         }
      }

      private Guid? m_topicGuid = null;
      public Guid? TopicGuid
      {
         get => m_topicGuid;
         set
         {
            if (!m_topicGuid.Equals(value))
            {
               m_topicGuid = value;
            }
         }
      }
      
      private string m_verbalStatus = null;
      public string VerbalStatus
      {
         get => m_verbalStatus;
         set
         {
            if (m_verbalStatus != value)
            {
               m_verbalStatus = value;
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
            // Compares item by item with the incoming collection, using the viewpoints' default
            // equality. On any difference the existing instance is cleared and refilled, not
            // replaced, so anything bound to it keeps the same object. Each item is keyed again by
            // its ID. ItemsAdd drops any later item whose ID repeats, so three incoming viewpoints
            // with two sharing an ID leave two.
            if (!m_viewpoints.SequenceEqual(value))
            {
               m_viewpoints.ItemsClear();
               foreach (var customViewpoint in value)
               {
                  m_viewpoints.ItemsAdd(customViewpoint.ID, customViewpoint);
               }
            }
         }
      }
      
      [JsonIgnore]
      public CustomViewpoint CommentAddedViewPoint // Для кэширования
      {
         get => m_commentAddedViewPoint;
         set
         {
            if (m_commentAddedViewPoint == null || m_commentAddedViewPoint != value)
            {
               m_commentAddedViewPoint = value;
            }
         }
      }
      CustomViewpoint m_commentAddedViewPoint = null;

      /// <summary>
      /// An exact, case-sensitive match between Author and the current user name is required. A
      /// null Author always gives false.
      /// </summary>
      [JsonIgnore]
      public bool IsEditAllow => Author == Environment.UserName;
      
      /// <summary>
      /// Элемент с начальным состоянием для отмены изменений
      /// </summary>
      [JsonIgnore]
      public CustomComment StoredComment
      {
         get => m_storedComment;
         set
         {
            // Unlike the plain setters, this one raises PropertyChanged for StoredComment through
            // TreeElement.RaisePropertyChanged, so views bound to it are notified.
            if (m_storedComment == null || m_storedComment != value)
            {
               m_storedComment = value;
               RaisePropertyChanged<CustomComment>(this, () => StoredComment);
            }
         }
      }
      private CustomComment m_storedComment = null;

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
      /// <param name="topicId">Ссылка на топик</param>
      public CustomComment(Guid topicId) : base()
      {
         // The topic link is fixed when the comment is created. ParentTopic is filled in later by
         // the topic that takes the comment in.
         m_topicGuid = topicId;
      }
   }
}
