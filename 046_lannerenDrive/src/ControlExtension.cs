/*
 * Extension methods for WinForms controls: running an action on the UI thread, swapping a
 * control's image while disposing the old one, turning on double buffering, and running an
 * animated spinner. RunSpinner picks a frame set sized by DisplayHelper.ScaleFactor, shows its
 * first frame through ReplaceImage, and starts a timer whose Tick advances a frame counter and
 * swaps in the next frame. The running timer is kept in the control's Tag, and StopSpinner reads
 * it from there to stop and dispose it; disposing the control also calls StopSpinner. Spinner
 * calls pair up as RunSpinner then StopSpinner, and the Tag must not be overwritten while a
 * spinner runs or StopSpinner cannot find the timer.
 */
using lanneren.Drive.Properties;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace lanneren.Drive
{
  /// <summary>
  /// Static class, so its methods can be called as instance methods on any Control.
  /// </summary>
  public static class ControlExtension
  {
    /// <summary>
    /// Runs the action on the thread that owns the control's handle. When InvokeRequired is true,
    /// Control.Invoke marshals the action and blocks the caller until it finishes; otherwise the
    /// action runs inline on the current thread. Either way the call returns only after the action
    /// has run, and an exception thrown by the action reaches the caller.
    /// </summary>
    public static void InvokeIfRequired(this Control control, Action action)
    {
      // InvokeRequired is true when the caller is on a thread other than the one that created the
      // control's handle.
      if (control.InvokeRequired)
        control.Invoke(action);
      else
        action();
    }

    /// <summary>
    /// Swaps the Image of a PictureBox, Label or Button, disposing the image that was there first;
    /// any other control type is left untouched and the call returns silently. Because the old
    /// image is disposed, a caller must not keep using an image after passing a different one in
    /// its place. A null newImage clears the image after disposing the old one.
    /// </summary>
    public static void ReplaceImage(this Control c, Image newImage)
    {
      // Type tests run in the order PictureBox, Label, Button; the three branches differ only in
      // the control type they cast to.
      PictureBox pictureBox = c as PictureBox;
      if (pictureBox != null)
      {
        // The previous image is read out before the assignment, because afterwards it can no
        // longer be reached through the control to dispose it.
        Image image = pictureBox.Image;
        // Disposing here frees the old image's resources right away rather than leaving them to
        // the garbage collector, which matters when this runs every few milliseconds from the
        // spinner.
        if (image != null)
          image.Dispose();
        pictureBox.Image = newImage;
      }
      else
      {
        Label label = c as Label;
        if (label != null)
        {
          Image image = label.Image;
          if (image != null)
            image.Dispose();
          label.Image = newImage;
        }
        else
        {
          Button button = c as Button;
          // None of the three supported types: nothing changes, and newImage is not disposed
          // either.
          if (button == null)
            return;
          Image image = button.Image;
          if (image != null)
            image.Dispose();
          button.Image = newImage;
        }
      }
    }

    /// <summary>
    /// Turns on the protected Control.DoubleBuffered property, which code outside a subclass can
    /// only reach through reflection, as done here. In a remote desktop session the method returns
    /// without changing anything.
    /// </summary>
    public static void SetDoubleBuffered(this Control c)
    {
      // SystemInformation.TerminalServerSession is true when the program runs in a Remote Desktop
      // session; in that case the control's buffering setting is left as it was.
      if (SystemInformation.TerminalServerSession)
        return;
      // BindingFlags.NonPublic together with Instance is needed because DoubleBuffered is
      // protected; a lookup for public members alone would not find it.
      PropertyInfo property = typeof (Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
      // The null index array marks DoubleBuffered as a plain property rather than an indexer.
      property.SetValue((object) c, (object) true, (object[]) null);
    }

    /// <summary>
    /// Starts an animation on a PictureBox, Label or Button by cycling through a set of frame
    /// images every interval milliseconds (21 by default). The frame set follows
    /// DisplayHelper.ScaleFactor: the 24, 30, 36 or 42 resources, with 24 frames for the first two
    /// sets and 36 for the last two. The timer is a Windows Forms timer, so it ticks on the thread
    /// that created it, provided that thread runs a message loop. Call this from the UI thread,
    /// which also keeps every ReplaceImage call on that thread.
    /// </summary>
    public static void RunSpinner(this Control c, int interval = 21)
    {
      // Checked up front so an unsupported control fails at once; ReplaceImage alone would
      // silently do nothing on every tick.
      if (!(c is PictureBox) && !(c is Label) && !(c is Button))
        throw new Exception("Not supported control");
      // The ranges overlap at their edges, and the else-if chain settles this by taking the first
      // match: 1.0 and 1.05 take the 24 set, 1.1 and 1.25 the 30 set, 1.26 and 1.5 the 36 set,
      // 1.51 and 1.75 the 42 set. A factor of 0 or below, or of 1.76 and above, matches nothing,
      // so no frame is set here and the timer still starts.
      if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
        c.ReplaceImage(Resources.spinner24_01);
      else if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
        c.ReplaceImage(Resources.spinner30_01);
      else if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
        c.ReplaceImage(Resources.spinner36_01);
      else if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
        c.ReplaceImage(Resources.spinner42_01);
      // The timer's Tag holds the frame counter as a boxed int starting at 0, which matches the
      // frame already shown above. The Tick handler captures t so it can read and write that
      // counter.
      Timer t = new Timer() { Interval = interval, Tag = 0 };
      // Each tick bumps the counter, wraps it at the frame count of the current set, and shows the
      // frame for the new counter value. ScaleFactor is read again on every tick, so a change in
      // it switches both the frame set and the wrap limit in the middle of the animation.
      t.Tick += (EventHandler) ((s, e) =>
      {
        // The first tick turns 0 into 1 and so shows the second frame, since the first frame was
        // set before the timer started.
        int timerTag = (int) t.Tag + 1;
        // The two range tests are joined by a non-short-circuit | on 0/1 values and together cover
        // the 24 and 30 sets, whose counter runs from 0 to 23. For example, at counter 23 the next
        // tick gives 24, which is reset to 0, so frame 01 follows frame 24.
        if ((((double) DisplayHelper.ScaleFactor <= 0.0 || (double) DisplayHelper.ScaleFactor >= 1.1 ? 0 : 1) | ((double) DisplayHelper.ScaleFactor <= 1.0 || (double) DisplayHelper.ScaleFactor >= 1.26 ? 0 : 1)) != 0)
        {
          if (timerTag > 23)
            timerTag = 0;
        }
        else if ((((double) DisplayHelper.ScaleFactor <= 1.25 || (double) DisplayHelper.ScaleFactor >= 1.51 ? 0 : 1) | ((double) DisplayHelper.ScaleFactor <= 1.5 || (double) DisplayHelper.ScaleFactor >= 1.76 ? 0 : 1)) != 0 && timerTag > 35)
          timerTag = 0;
        // The 36 and 42 sets are tested only when the test above fails; their counter wraps after
        // 35, giving 36 frames. For a factor outside every range neither test matches, the counter
        // keeps growing, no case below applies, and the image stays as it is. Writing the counter
        // back to the timer's Tag carries it to the next tick.
        t.Tag = timerTag;
        // Case n shows frame n+1 of the set chosen by ScaleFactor, using the same ranges and
        // first-match order as the initial pick in RunSpinner.
        switch (timerTag)
        {
          // Counter 0 comes back only after a wrap, and it shows the first frame of the set,
          // closing the loop.
          case 0:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_01);
              // The break inside each if leaves the switch as soon as a frame is set, so later
              // size tests in the same case are skipped even where the ranges overlap.
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_01);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_01);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_01);
              break;
            }
            // A factor outside every range sets nothing at this counter value, leaving the current
            // image on the control.
            break;
          // Example at factor 1.25: the 24 test fails, the 30 test passes, and counter 1 shows
          // spinner30_02.
          case 1:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_02);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_02);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_02);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_02);
              break;
            }
            break;
          case 2:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_03);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_03);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_03);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_03);
              break;
            }
            break;
          case 3:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_04);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_04);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_04);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_04);
              break;
            }
            break;
          case 4:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_05);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_05);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_05);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_05);
              break;
            }
            break;
          case 5:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_06);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_06);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_06);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_06);
              break;
            }
            break;
          case 6:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_07);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_07);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_07);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_07);
              break;
            }
            break;
          case 7:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_08);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_08);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_08);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_08);
              break;
            }
            break;
          case 8:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_09);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_09);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_09);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_09);
              break;
            }
            break;
          case 9:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_10);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_10);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_10);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_10);
              break;
            }
            break;
          case 10:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_11);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_11);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_11);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_11);
              break;
            }
            break;
          case 11:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_12);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_12);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_12);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_12);
              break;
            }
            break;
          // Example at factor 1.05: the 24 test matches first, so counter 12 shows spinner24_13,
          // and the 30 test, which 1.05 would also pass, is never reached.
          case 12:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_13);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_13);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_13);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_13);
              break;
            }
            break;
          case 13:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_14);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_14);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_14);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_14);
              break;
            }
            break;
          case 14:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_15);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_15);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_15);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_15);
              break;
            }
            break;
          case 15:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_16);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_16);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_16);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_16);
              break;
            }
            break;
          case 16:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_17);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_17);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_17);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_17);
              break;
            }
            break;
          case 17:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_18);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_18);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_18);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_18);
              break;
            }
            break;
          case 18:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_19);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_19);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_19);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_19);
              break;
            }
            break;
          case 19:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_20);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_20);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_20);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_20);
              break;
            }
            break;
          case 20:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_21);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_21);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_21);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_21);
              break;
            }
            break;
          case 21:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_22);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_22);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_22);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_22);
              break;
            }
            break;
          case 22:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_23);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_23);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_23);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_23);
              break;
            }
            break;
          // Counter 23 is the last frame of the 24 and 30 sets; on the next tick those sets wrap
          // to 0, so they never reach the cases below.
          case 23:
            if ((double) DisplayHelper.ScaleFactor > 0.0 && (double) DisplayHelper.ScaleFactor < 1.1)
            {
              c.ReplaceImage(Resources.spinner24_24);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.0 && (double) DisplayHelper.ScaleFactor < 1.26)
            {
              c.ReplaceImage(Resources.spinner30_24);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_24);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_24);
              break;
            }
            break;
          // Cases 24 to 35 test only the 36 and 42 ranges, because under the 24 and 30 sets the
          // counter has already wrapped before it reaches 24.
          case 24:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_25);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_25);
              break;
            }
            break;
          case 25:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_26);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_26);
              break;
            }
            break;
          case 26:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_27);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_27);
              break;
            }
            break;
          case 27:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_28);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_28);
              break;
            }
            break;
          case 28:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_29);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_29);
              break;
            }
            break;
          case 29:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_30);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_30);
              break;
            }
            break;
          case 30:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_31);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_31);
              break;
            }
            break;
          case 31:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_32);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_32);
              break;
            }
            break;
          case 32:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_33);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_33);
              break;
            }
            break;
          case 33:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_34);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_34);
              break;
            }
            break;
          case 34:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_35);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_35);
              break;
            }
            break;
          // Last frame of the 36 and 42 sets; on the next tick the counter becomes 36, which wraps
          // to 0.
          case 35:
            if ((double) DisplayHelper.ScaleFactor > 1.25 && (double) DisplayHelper.ScaleFactor < 1.51)
            {
              c.ReplaceImage(Resources.spinner36_36);
              break;
            }
            if ((double) DisplayHelper.ScaleFactor > 1.5 && (double) DisplayHelper.ScaleFactor < 1.76)
            {
              c.ReplaceImage(Resources.spinner42_36);
              break;
            }
            break;
        }
      });
      // Ticks begin only once the UI thread returns to its message loop, so the control's Tag is
      // already set before the first frame change.
      t.Start();
      // Storing the timer in the control's Tag replaces whatever the Tag held before, and it is
      // the only reference StopSpinner can reach. A second RunSpinner call on the same control
      // overwrites it, after which StopSpinner stops only the newer timer.
      c.Tag = t;
      // Stops the timer when the control is disposed, so ticks no longer call ReplaceImage on a
      // disposed control. Each RunSpinner call adds one more such handler; any handler that runs
      // after the first finds the Tag cleared and returns.
      c.Disposed += (EventHandler) ((s, e) => StopSpinner(s as Control));
    }

    /// <summary>
    /// Stops and disposes the spinner timer kept in the control's Tag. The last frame shown stays
    /// on the control, because no image is reset. Calling this when no spinner runs, or when Tag
    /// holds something other than a Timer, does nothing.
    /// </summary>
    public static void StopSpinner(this Control c)
    {
      Timer timer = c.Tag as Timer;
      if (timer == null)
        return;
      // The Tag is cleared before the timer is stopped, so a repeat call, such as the Disposed
      // handler after an explicit stop, finds no timer and returns early.
      c.Tag = null;
      timer.Stop();
      // Once stopped and disposed, the timer raises no further Tick, so the frame counter and the
      // control's image stay where they were.
      timer.Dispose();
    }
  }
}
