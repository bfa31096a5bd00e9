/*
 * Holds per-document BCF state keyed by the document Guid: a string-keyed collection of CustomBcf
 * objects, a string-to-string dictionary, the selected tree element, a scroll offset and a changed
 * flag. Each CustomBcf that enters the collection gets ParentDocRep pointing to this object. That
 * happens both when a whole collection is assigned and when items are added later through the
 * CollectionChanged handler. The constructor subscribes the handler to the initial collection, and
 * the BcfCollection setter moves the subscription to the new collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using LorraLix.BcfWpf;
using BcfElementClasses;

namespace BcfWpf
{
	public class BcfDocRep
	{
		private Guid m_guid;
		private ObservableDictionary<string, BcfElementClasses.CustomBcf> m_bcfCollection = new ObservableDictionary<string, BcfElementClasses.CustomBcf>();
		private Dictionary<string, string> m_tempBcfFilePathIdentifierDict = new Dictionary<string, string>();
		private TreeElement m_selectedTreeElement;
		private double m_scrollViewerVerticalOffset;
		private bool m_isDocChanged;

		public Guid Guid
		{
			get { return m_guid; }
		}

		public ObservableDictionary<string, BcfElementClasses.CustomBcf> BcfCollection
		{
			get { return m_bcfCollection; }
			set 
			{ 
				// Each assigned collection gets its items pointed back to this document, and the
				// change handler moves to the assigned collection, so items added later also get
				// ParentDocRep set.
				if (m_bcfCollection == null || m_bcfCollection != value)
				{
					// Unsubscribing first means the old collection no longer updates ParentDocRep
					// for items added to it after the swap.
					if (m_bcfCollection != null)
					{
						m_bcfCollection.CollectionChanged -= OnBcfCollectionChanged;
					}
					m_bcfCollection = value;
					foreach (BcfElementClasses.CustomBcf customBcf in m_bcfCollection)
					{
						customBcf.ParentDocRep = this;
					}
					m_bcfCollection.CollectionChanged += OnBcfCollectionChanged;
				}
			}
		}

		public Dictionary<string, string> TempBcfFilePathIdentifierDict
		{
			get { return m_tempBcfFilePathIdentifierDict; }
			set
			{
				// Compares key-value pairs in enumeration order, so a dictionary with the same
				// entries in the same order is not taken over.
				if (m_tempBcfFilePathIdentifierDict == null || !m_tempBcfFilePathIdentifierDict.SequenceEqual(value))
				{
					m_tempBcfFilePathIdentifierDict = value;
				}
			}
		}

		public TreeElement SelectedTreeElement
		{
			get { return m_selectedTreeElement; }
			set
			{
				if (m_selectedTreeElement == null || m_selectedTreeElement != value)
				{
					m_selectedTreeElement = value;
				}
			}
		}
		public double ScrollViewerVerticalOffset 
		{ 
			get { return m_scrollViewerVerticalOffset; }
			set
			{
				if (m_scrollViewerVerticalOffset != value)
				{
					m_scrollViewerVerticalOffset = value;
				}
			}
		}

		public bool IsDocChanged
		{
			get { return m_isDocChanged; }
			set
			{
				if (m_isDocChanged != value)
				{
					m_isDocChanged = value;
				}
			}
		}

		// CONSTRUCTOR
		public BcfDocRep(Guid documentGuid)
		{
			m_guid = documentGuid;

			// Forward the collection change to Bcfs
			BcfCollection.CollectionChanged += OnBcfCollectionChanged;
		}

		/// <summary>
		/// Only added items are handled; removed items keep whatever ParentDocRep they had.
		/// </summary>
		private void OnBcfCollectionChanged(object s, NotifyCollectionChangedEventArgs e)
		{
			if (e != null && e.NewItems != null)
			{
				foreach (BcfElementClasses.CustomBcf customBcf in e.NewItems)
				{
					customBcf.ParentDocRep = this;
				}
			}
		}
	}
}
