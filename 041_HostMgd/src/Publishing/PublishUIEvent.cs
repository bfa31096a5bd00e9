/*
 * Declares two publishing event-argument classes with identical members: a DsdData, a
 * background-publishing flag, and private-section read and write. Each member only passes an
 * error, naming itself, to Logger.Report. DsdData and ReadPrivateSection return null,
 * JobWillPublishInBackground returns false, and WritePrivateSection keeps nothing.
 */
using System;
using HostMgd.PlottingServices;
using System.Reflection;
using HostMgd.Internal.API;
using System.Collections;

namespace HostMgd.Publishing
{
  public class PublishUIEventArgs : EventArgs
  {
    public PublishUIEventArgs()
    { }
    public DsdData DsdData { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; } }
    public bool JobWillPublishInBackground { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; } }
    /// <summary>
    /// Returns null for any sectionName, so a handler must check the result before calling MoveNext
    /// on it.
    /// </summary>
    public IDictionaryEnumerator ReadPrivateSection(string sectionName) { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; }
    /// <summary>
    /// The entries in data are not read, so a later ReadPrivateSection cannot return them.
    /// </summary>
    public void WritePrivateSection(string sectionName, IDictionaryEnumerator data) { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
  }

  public class AboutToBeginBackgroundPublishingEventArgs : EventArgs
  {
    public AboutToBeginBackgroundPublishingEventArgs()
    { }
    public DsdData DsdData { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; } }
    public bool JobWillPublishInBackground { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; } }
    public IDictionaryEnumerator ReadPrivateSection(string sectionName) { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; }
    public void WritePrivateSection(string sectionName, IDictionaryEnumerator data) { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
  }
}
