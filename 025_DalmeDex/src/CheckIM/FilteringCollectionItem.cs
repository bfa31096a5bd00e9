/*
 * Pairs an object class with a display text and image for a filter list, and keeps a lower-case
 * copy of the text for case-insensitive matching. Equality and hashing use only the class and the
 * text. Two items that differ only in image therefore count as the same entry in sets and
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace DalmeDex.CheckIM
{
  public class FilteringCollectionItem
  {
    private ObjectClass m_objectClass;
    private String m_text;
    private String m_textLower;
    private ImageSource m_image;

    public ObjectClass ObjectClass
    {
      get
      {
        return m_objectClass;
      }
    }

    public String Text
    {
      get
      {
        return m_text;
      }
    }

    public String TextLower
    {
      get
      {
        return m_textLower;
      }
    }

    public ImageSource Image
    {
      get
      {
        return m_image;
      }
    }

    public FilteringCollectionItem(ObjectClass objectClass, String text, ImageSource image)
    {
      m_objectClass = objectClass;
      m_text = text;
      // A null text leaves TextLower null instead of throwing.
      if (m_text != null)
      {
        // ToLower follows the current culture's casing rules.
        m_textLower = m_text.ToLower();
      }
      m_image = image;
    }

    public override bool Equals(object obj)
    {
      var equals = false;
      if (obj is FilteringCollectionItem)
      {
        var f = (FilteringCollectionItem)obj;
        // Text comparison here is ordinal and case-sensitive, and the image is ignored.
        equals = ((m_objectClass == f.m_objectClass) && (m_text == f.m_text));
      }
      return equals;
    }

    public override int GetHashCode()
    {
      var hashCode = -1771606600;
      hashCode = hashCode * -1521134295 + m_objectClass.GetHashCode();
      // The default string comparer also hashes a null text, which keeps the hash consistent with
      // Equals for null texts.
      hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<String>.Default.GetHashCode(m_text);
      return hashCode;
    }
  }
}
