/*
 * Supplies themed 16x16 icons as WPF ImageSource values, each kept as a dark and a light
 * System.Drawing.Bitmap resource. Each icon uses the same pattern: two private static fields cache
 * the converted images, one private getter per variant fills its field on first read through
 * _ConvertBitmapToImageSource, and a public getter picks a variant from
 * AnimationColorThemeViewModel.Instance on every call. The conversion gets a GDI handle from the
 * bitmap, copies it into a WPF BitmapSource, frees the handle with DeleteObject, and returns a
 * full-size CroppedBitmap. The theme is read at access time and not stored, so callers see a theme
 * change only when they read a public property again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PeldeNor.Properties;
using PeldeNor.wpfUI.ViewModels;

namespace PeldeNor
{
    /// <summary>
    /// A static class, so the cached images live as long as the process and every caller shares
    /// them. Nothing here resets a backing field once it holds an image.
    /// </summary>
    public static class ImageCache
    {
        // The bitmaps: inside namespace PeldeNor the bare name Resources means the namespace PeldeNor.Resources.
        private class Resources : Properties.Resources { }
        // Please follow the steps below (exactly) when you add a new icon:
        //
        //  1. Add the icon's Bitmap resource
        //  2. Add the icon's static Image Source
        //  3. Add the icon's static Image Source property, with the correct setters and getter

        private static ImageSource m_Play_Dark_16x16;
        /// <summary>
        /// Each backing field starts null and is set only by its private getter. A null value means
        /// the variant was never read, or its resource bitmap was null. In either case the next
        /// read runs the conversion again.
        /// </summary>
        private static ImageSource m_Play_Light_16x16;

        /// <summary>
        /// The dark and light variants have separate fields. Switching the theme back and forth
        /// therefore never converts the same bitmap twice: the second switch reuses the image
        /// cached by the first.
        /// </summary>
        private static ImageSource m_Stop_Dark_16x16;
        private static ImageSource m_Stop_Light_16x16;

        /// <summary>
        /// The caches of different icons are independent. Reading Play_16x16 converts nothing for
        /// Pause, so each icon is converted on its own first access.
        /// </summary>
        private static ImageSource m_Pause_Dark_16x16;
        private static ImageSource m_Pause_Light_16x16;

        private static ImageSource m_Plus_Dark_16x16;
        private static ImageSource m_Plus_Light_16x16;

        private static ImageSource m_RedMinus_Dark_16x16;
        private static ImageSource m_RedMinus_Light_16x16;

        private static ImageSource m_Undo_Dark_16x16;
        private static ImageSource m_Undo_Light_16x16;

        private static ImageSource m_Redo_Dark_16x16;
        private static ImageSource m_Redo_Light_16x16;

        private static ImageSource m_GoToEnd_Dark_16x16;
        private static ImageSource m_GoToEnd_Light_16x16;

        private static ImageSource m_GoToStart_Dark_16x16;
        private static ImageSource m_GoToStart_Light_16x16;

        private static ImageSource m_Next_Dark_16x16;
        private static ImageSource m_Next_Light_16x16;

        private static ImageSource m_Previous_Dark_16x16;
        private static ImageSource m_Previous_Light_16x16;

        private static ImageSource m_Record_Dark_16x16;
        private static ImageSource m_Record_Light_16x16;

        private static ImageSource m_Eye_Dark_16x16;
        private static ImageSource m_Eye_Light_16x16;

        private static ImageSource m_EyeCrossedOut_Dark_16x16;
        private static ImageSource m_EyeCrossedOut_Light_16x16;

        private static ImageSource m_Folder_Dark_16x16;
        private static ImageSource m_Folder_Light_16x16;

        private static ImageSource m_Save_Dark_16x16;
        private static ImageSource m_Save_Light_16x16;

        private static ImageSource m_Settings_Dark_16x16;
        private static ImageSource m_Settings_Light_16x16;

        private static ImageSource m_Revert_Dark_16x16;
        private static ImageSource m_Revert_Light_16x16;

        private static ImageSource m_Animation_Dark_16x16;
        private static ImageSource m_Animation_Light_16x16;

        private static ImageSource m_AssemblyScheme_Dark_16x16;
        private static ImageSource m_AssemblyScheme_Light_16x16;

        private static ImageSource m_OrangeExclamationMark_Dark_16x16;
        private static ImageSource m_OrangeExclamationMark_Light_16x16;

        private static ImageSource m_ReversePlay_Dark_16x16;
        private static ImageSource m_ReversePlay_Light_16x16;

        private static ImageSource m_ReverseRecord_Dark_16x16;
        private static ImageSource m_ReverseRecord_Light_16x16;

        private static ImageSource m_DisplayPath_Dark_16x16;
        private static ImageSource m_DisplayPath_Light_16x16;

        private static ImageSource m_Explosion_Dark_16x16;
        private static ImageSource m_Explosion_Light_16x16;

        /// <summary>
        /// GDI's DeleteObject frees the HBITMAP that Bitmap.GetHbitmap allocates. The garbage
        /// collector does not track that handle, so each conversion has to release it explicitly.
        /// The int result is nonzero on success, and _ConvertBitmapToImageSource discards it.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int DeleteObject(IntPtr obj);

        /// <summary>
        /// Lazy getter. The first read converts the resource and stores it in m_Play_Dark_16x16,
        /// and later reads return that same ImageSource instance. Bindings that read the icon
        /// repeatedly therefore share one object.
        /// </summary>
        private static ImageSource Play_Dark_16x16
        {            
            get
            {
                // This null test is the only cache check. If Resources.Play_Dark_16x16 yields
                // null, the converter returns null and the field stays null. Every later read then
                // repeats the resource lookup and the conversion attempt.
                if (m_Play_Dark_16x16 == null)
                {
                    // Resources is the nested private class declared above. Its base is
                    // Properties.Resources, so this reads that class's static bitmap member.
                    m_Play_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Play_Dark_16x16);
                }

                return m_Play_Dark_16x16;
            }
        }

        /// <summary>
        /// The light variant of the same lazy pattern. This is also the image returned while no
        /// theme view model exists.
        /// </summary>
        private static ImageSource Play_Light_16x16
        {
            get
            {
                if (m_Play_Light_16x16 == null)
                {
                    m_Play_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Play_Light_16x16);
                }

                return m_Play_Light_16x16;
            }
        }

        /// <summary>
        /// Chooses a variant on each read and never stores the choice. A read after UseDarkIcons
        /// changes returns the other image, but a consumer that read the property once keeps the
        /// old one.
        /// </summary>
        public static ImageSource Play_16x16
        {
            get
            {
                // Instance is tested before UseDarkIcons so that a missing view model selects the
                // light icon instead of throwing. Trace: Instance null gives light. Instance set
                // and UseDarkIcons true gives dark. Instance set and UseDarkIcons not true gives
                // light.
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    // Only this branch reads the dark getter. If dark icons are never enabled, the
                    // dark bitmap for Play is never converted.
                    return Play_Dark_16x16;
                }
                else
                {
                    // The fallback for both a missing view model and light mode.
                    return Play_Light_16x16;
                }
            }
        }
        
        /// <summary>
        /// Converts Resources.Stop_Dark_16x16 once. Its only reader is the public Stop_16x16 below,
        /// because the property is private.
        /// </summary>
        private static ImageSource Stop_Dark_16x16
        {
            get
            {
                // The same null-as-not-cached rule as the Play getters: a null resource leaves the
                // field empty, and the next read tries again.
                if (m_Stop_Dark_16x16 == null)
                {
                    m_Stop_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Stop_Dark_16x16);
                }

                return m_Stop_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Stop image. It is read whenever the dark condition in Stop_16x16 is false.
        /// </summary>
        private static ImageSource Stop_Light_16x16
        {
            get
            {
                if (m_Stop_Light_16x16 == null)
                {
                    m_Stop_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Stop_Light_16x16);
                }

                return m_Stop_Light_16x16;
            }
        }

        /// <summary>
        /// Same selection rule as Play_16x16. The theme test is repeated in each public getter
        /// rather than shared, so a change to the rule has to be made in every one of them.
        /// </summary>
        public static ImageSource Stop_16x16
        {
            get
            {
                // Comparing with true sends any UseDarkIcons value other than true to the light
                // branch.
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true                    
                    )
                {
                    return Stop_Dark_16x16;
                }
                else
                {
                    return Stop_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Pause image, cached in m_Pause_Dark_16x16 after the first successful
        /// conversion.
        /// </summary>
        private static ImageSource Pause_Dark_16x16
        {
            get
            {
                if (m_Pause_Dark_16x16 == null)
                {
                    m_Pause_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Pause_Dark_16x16);
                }

                return m_Pause_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Pause image. The pixel size comes from the resource bitmap itself, because the
        /// converter keeps the source dimensions.
        /// </summary>
        private static ImageSource Pause_Light_16x16
        {
            get
            {
                if (m_Pause_Light_16x16 == null)
                {
                    m_Pause_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Pause_Light_16x16);
                }

                return m_Pause_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the dark or light Pause image depending on the current theme view model.
        /// </summary>
        public static ImageSource Pause_16x16
        {
            get
            {
                // With dark icons on, this returns the cached dark Pause image. Otherwise it
                // returns the light one, converting it on first use.
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Pause_Dark_16x16;
                }
                else
                {
                    return Pause_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Plus image, converted once and then reused.
        /// </summary>
        private static ImageSource Plus_Dark_16x16
        {
            get
            {
                if (m_Plus_Dark_16x16 == null)
                {
                    m_Plus_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Plus_Dark_16x16);
                }

                return m_Plus_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Plus image, converted once and then reused.
        /// </summary>
        private static ImageSource Plus_Light_16x16
        {
            get
            {
                if (m_Plus_Light_16x16 == null)
                {
                    m_Plus_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Plus_Light_16x16);
                }

                return m_Plus_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent Plus icon, using the same Instance and UseDarkIcons test as the other
        /// public getters.
        /// </summary>
        public static ImageSource Plus_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Plus_Dark_16x16;
                }
                else
                {
                    return Plus_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark RedMinus image. The resource member name matches the property name, and the
        /// rest of the class relies on that naming pairing.
        /// </summary>
        private static ImageSource RedMinus_Dark_16x16
        {
            get
            {
                if (m_RedMinus_Dark_16x16 == null)
                {
                    m_RedMinus_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.RedMinus_Dark_16x16);
                }

                return m_RedMinus_Dark_16x16;
            }
        }

        /// <summary>
        /// The light RedMinus image, cached in m_RedMinus_Light_16x16.
        /// </summary>
        private static ImageSource RedMinus_Light_16x16
        {
            get
            {
                if (m_RedMinus_Light_16x16 == null)
                {
                    m_RedMinus_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.RedMinus_Light_16x16);
                }

                return m_RedMinus_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the RedMinus variant for the current theme. The theme is evaluated afresh on
        /// each read.
        /// </summary>
        public static ImageSource RedMinus_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return RedMinus_Dark_16x16;
                }
                else
                {
                    return RedMinus_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Undo image, stored in its field after the first conversion.
        /// </summary>
        private static ImageSource Undo_Dark_16x16
        {
            get
            {
                if (m_Undo_Dark_16x16 == null)
                {
                    m_Undo_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Undo_Dark_16x16);
                }

                return m_Undo_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Undo image, stored in its field after the first conversion.
        /// </summary>
        private static ImageSource Undo_Light_16x16
        {
            get
            {
                if (m_Undo_Light_16x16 == null)
                {
                    m_Undo_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Undo_Light_16x16);
                }

                return m_Undo_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent Undo icon. Until AnimationColorThemeViewModel.Instance is set, this
        /// always returns the light variant.
        /// </summary>
        public static ImageSource Undo_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Undo_Dark_16x16;
                }
                else
                {
                    return Undo_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Redo image. Like every private getter here, it calls the converter at most once
        /// per successful load.
        /// </summary>
        private static ImageSource Redo_Dark_16x16
        {
            get
            {
                if (m_Redo_Dark_16x16 == null)
                {
                    m_Redo_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Redo_Dark_16x16);
                }

                return m_Redo_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Redo image, lazily converted.
        /// </summary>
        private static ImageSource Redo_Light_16x16
        {
            get
            {
                if (m_Redo_Light_16x16 == null)
                {
                    m_Redo_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Redo_Light_16x16);
                }

                return m_Redo_Light_16x16;
            }
        }

        /// <summary>
        /// Picks the Redo variant. The two branches return different cached objects, so a reference
        /// comparison between reads can change when the theme changes.
        /// </summary>
        public static ImageSource Redo_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Redo_Dark_16x16;
                }
                else
                {
                    return Redo_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark GoToEnd image, converted on first read.
        /// </summary>
        private static ImageSource GoToEnd_Dark_16x16
        {
            get
            {
                if (m_GoToEnd_Dark_16x16 == null)
                {
                    m_GoToEnd_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.GoToEnd_Dark_16x16);
                }

                return m_GoToEnd_Dark_16x16;
            }
        }

        /// <summary>
        /// The light GoToEnd image, converted on first read.
        /// </summary>
        private static ImageSource GoToEnd_Light_16x16
        {
            get
            {
                if (m_GoToEnd_Light_16x16 == null)
                {
                    m_GoToEnd_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.GoToEnd_Light_16x16);
                }

                return m_GoToEnd_Light_16x16;
            }
        }

        /// <summary>
        /// Selects the GoToEnd variant from the theme view model at call time.
        /// </summary>
        public static ImageSource GoToEnd_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return GoToEnd_Dark_16x16;
                }
                else
                {
                    return GoToEnd_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark GoToStart image, held in m_GoToStart_Dark_16x16.
        /// </summary>
        private static ImageSource GoToStart_Dark_16x16
        {
            get
            {
                if (m_GoToStart_Dark_16x16 == null)
                {
                    m_GoToStart_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.GoToStart_Dark_16x16);
                }

                return m_GoToStart_Dark_16x16;
            }
        }

        /// <summary>
        /// The light GoToStart image, held in m_GoToStart_Light_16x16.
        /// </summary>
        private static ImageSource GoToStart_Light_16x16
        {
            get
            {
                if (m_GoToStart_Light_16x16 == null)
                {
                    m_GoToStart_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.GoToStart_Light_16x16);
                }

                return m_GoToStart_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent GoToStart icon, using the same two-part test as the other public
        /// getters.
        /// </summary>
        public static ImageSource GoToStart_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return GoToStart_Dark_16x16;
                }
                else
                {
                    return GoToStart_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Next image. Its cache field is untouched until this getter first runs.
        /// </summary>
        private static ImageSource Next_Dark_16x16
        {
            get
            {
                if (m_Next_Dark_16x16 == null)
                {
                    m_Next_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Next_Dark_16x16);
                }

                return m_Next_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Next image, lazily converted.
        /// </summary>
        private static ImageSource Next_Light_16x16
        {
            get
            {
                if (m_Next_Light_16x16 == null)
                {
                    m_Next_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Next_Light_16x16);
                }

                return m_Next_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the Next variant for the current UseDarkIcons value.
        /// </summary>
        public static ImageSource Next_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Next_Dark_16x16;
                }
                else
                {
                    return Next_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Previous image, converted once.
        /// </summary>
        private static ImageSource Previous_Dark_16x16
        {
            get
            {
                if (m_Previous_Dark_16x16 == null)
                {
                    m_Previous_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Previous_Dark_16x16);
                }

                return m_Previous_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Previous image, converted once.
        /// </summary>
        private static ImageSource Previous_Light_16x16
        {
            get
            {
                if (m_Previous_Light_16x16 == null)
                {
                    m_Previous_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Previous_Light_16x16);
                }

                return m_Previous_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent Previous icon. A null Instance yields the light image.
        /// </summary>
        public static ImageSource Previous_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Previous_Dark_16x16;
                }
                else
                {
                    return Previous_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Record image, stored after its first conversion.
        /// </summary>
        private static ImageSource Record_Dark_16x16
        {
            get
            {
                if (m_Record_Dark_16x16 == null)
                {
                    m_Record_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Record_Dark_16x16);
                }

                return m_Record_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Record image, stored after its first conversion.
        /// </summary>
        private static ImageSource Record_Light_16x16
        {
            get
            {
                if (m_Record_Light_16x16 == null)
                {
                    m_Record_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Record_Light_16x16);
                }

                return m_Record_Light_16x16;
            }
        }

        /// <summary>
        /// Selects the Record variant on each access.
        /// </summary>
        public static ImageSource Record_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Record_Dark_16x16;
                }
                else
                {
                    return Record_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Eye image. It is paired with EyeCrossedOut below, but the two caches are
        /// independent.
        /// </summary>
        private static ImageSource Eye_Dark_16x16
        {
            get
            {
                if (m_Eye_Dark_16x16 == null)
                {
                    m_Eye_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Eye_Dark_16x16);
                }

                return m_Eye_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Eye image, lazily converted.
        /// </summary>
        private static ImageSource Eye_Light_16x16
        {
            get
            {
                if (m_Eye_Light_16x16 == null)
                {
                    m_Eye_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Eye_Light_16x16);
                }

                return m_Eye_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the Eye variant for the current theme.
        /// </summary>
        public static ImageSource Eye_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Eye_Dark_16x16;
                }
                else
                {
                    return Eye_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark EyeCrossedOut image, cached in its own field.
        /// </summary>
        private static ImageSource EyeCrossedOut_Dark_16x16
        {
            get
            {
                if (m_EyeCrossedOut_Dark_16x16 == null)
                {
                    m_EyeCrossedOut_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.EyeCrossedOut_Dark_16x16);
                }

                return m_EyeCrossedOut_Dark_16x16;
            }
        }

        /// <summary>
        /// The light EyeCrossedOut image, cached in its own field.
        /// </summary>
        private static ImageSource EyeCrossedOut_Light_16x16
        {
            get
            {
                if (m_EyeCrossedOut_Light_16x16 == null)
                {
                    m_EyeCrossedOut_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.EyeCrossedOut_Light_16x16);
                }

                return m_EyeCrossedOut_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent EyeCrossedOut icon, using the same selection rule as Eye_16x16.
        /// </summary>
        public static ImageSource EyeCrossedOut_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return EyeCrossedOut_Dark_16x16;
                }
                else
                {
                    return EyeCrossedOut_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Folder image, converted on first read.
        /// </summary>
        private static ImageSource Folder_Dark_16x16
        {
            get
            {
                if (m_Folder_Dark_16x16 == null)
                {
                    m_Folder_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Folder_Dark_16x16);
                }

                return m_Folder_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Folder image, converted on first read.
        /// </summary>
        private static ImageSource Folder_Light_16x16
        {
            get
            {
                if (m_Folder_Light_16x16 == null)
                {
                    m_Folder_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Folder_Light_16x16);
                }

                return m_Folder_Light_16x16;
            }
        }

        /// <summary>
        /// Picks the Folder variant from the current theme view model.
        /// </summary>
        public static ImageSource Folder_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Folder_Dark_16x16;
                }
                else
                {
                    return Folder_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Save image, held after the first successful conversion.
        /// </summary>
        private static ImageSource Save_Dark_16x16
        {
            get
            {
                if (m_Save_Dark_16x16 == null)
                {
                    m_Save_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Save_Dark_16x16);
                }

                return m_Save_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Save image, held after the first successful conversion.
        /// </summary>
        private static ImageSource Save_Light_16x16
        {
            get
            {
                if (m_Save_Light_16x16 == null)
                {
                    m_Save_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Save_Light_16x16);
                }

                return m_Save_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the Save variant, reading the theme each time.
        /// </summary>
        public static ImageSource Save_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Save_Dark_16x16;
                }
                else
                {
                    return Save_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Settings image, lazily converted.
        /// </summary>
        private static ImageSource Settings_Dark_16x16
        {
            get
            {
                if (m_Settings_Dark_16x16 == null)
                {
                    m_Settings_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Settings_Dark_16x16);
                }

                return m_Settings_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Settings image, lazily converted.
        /// </summary>
        private static ImageSource Settings_Light_16x16
        {
            get
            {
                if (m_Settings_Light_16x16 == null)
                {
                    m_Settings_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Settings_Light_16x16);
                }

                return m_Settings_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent Settings icon.
        /// </summary>
        public static ImageSource Settings_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Settings_Dark_16x16;
                }
                else
                {
                    return Settings_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Revert image, cached in m_Revert_Dark_16x16.
        /// </summary>
        private static ImageSource Revert_Dark_16x16
        {
            get
            {
                if (m_Revert_Dark_16x16 == null)
                {
                    m_Revert_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Revert_Dark_16x16);
                }

                return m_Revert_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Revert image, cached in m_Revert_Light_16x16.
        /// </summary>
        private static ImageSource Revert_Light_16x16
        {
            get
            {
                if (m_Revert_Light_16x16 == null)
                {
                    m_Revert_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Revert_Light_16x16);
                }

                return m_Revert_Light_16x16;
            }
        }

        /// <summary>
        /// Selects the Revert variant for the current theme.
        /// </summary>
        public static ImageSource Revert_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Revert_Dark_16x16;
                }
                else
                {
                    return Revert_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Animation image, converted once.
        /// </summary>
        private static ImageSource Animation_Dark_16x16
        {
            get
            {
                if (m_Animation_Dark_16x16 == null)
                {
                    m_Animation_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Animation_Dark_16x16);
                }

                return m_Animation_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Animation image, converted once.
        /// </summary>
        private static ImageSource Animation_Light_16x16
        {
            get
            {
                if (m_Animation_Light_16x16 == null)
                {
                    m_Animation_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Animation_Light_16x16);
                }

                return m_Animation_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the Animation variant, checking Instance before UseDarkIcons.
        /// </summary>
        public static ImageSource Animation_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Animation_Dark_16x16;
                }
                else
                {
                    return Animation_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark AssemblyScheme image, lazily converted.
        /// </summary>
        private static ImageSource AssemblyScheme_Dark_16x16
        {
            get
            {
                if (m_AssemblyScheme_Dark_16x16 == null)
                {
                    m_AssemblyScheme_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.AssemblyScheme_Dark_16x16);
                }

                return m_AssemblyScheme_Dark_16x16;
            }
        }

        /// <summary>
        /// The light AssemblyScheme image, lazily converted.
        /// </summary>
        private static ImageSource AssemblyScheme_Light_16x16
        {
            get
            {
                if (m_AssemblyScheme_Light_16x16 == null)
                {
                    m_AssemblyScheme_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.AssemblyScheme_Light_16x16);
                }

                return m_AssemblyScheme_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent AssemblyScheme icon.
        /// </summary>
        public static ImageSource AssemblyScheme_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return AssemblyScheme_Dark_16x16;
                }
                else
                {
                    return AssemblyScheme_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark OrangeExclamationMark image. The colour in the name is part of the resource
        /// name and is not applied by this code.
        /// </summary>
        private static ImageSource OrangeExclamationMark_Dark_16x16
        {
            get
            {
                if (m_OrangeExclamationMark_Dark_16x16 == null)
                {
                    m_OrangeExclamationMark_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.OrangeExclamationMark_Dark_16x16);
                }

                return m_OrangeExclamationMark_Dark_16x16;
            }
        }

        /// <summary>
        /// The light OrangeExclamationMark image, converted on first read.
        /// </summary>
        private static ImageSource OrangeExclamationMark_Light_16x16
        {
            get
            {
                if (m_OrangeExclamationMark_Light_16x16 == null)
                {
                    m_OrangeExclamationMark_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.OrangeExclamationMark_Light_16x16);
                }

                return m_OrangeExclamationMark_Light_16x16;
            }
        }

        /// <summary>
        /// Picks the OrangeExclamationMark variant for the current theme.
        /// </summary>
        public static ImageSource OrangeExclamationMark_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return OrangeExclamationMark_Dark_16x16;
                }
                else
                {
                    return OrangeExclamationMark_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark ReversePlay image, which has a cache separate from Play's.
        /// </summary>
        private static ImageSource ReversePlay_Dark_16x16
        {
            get
            {
                if (m_ReversePlay_Dark_16x16 == null)
                {
                    m_ReversePlay_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.ReversePlay_Dark_16x16);
                }

                return m_ReversePlay_Dark_16x16;
            }
        }

        /// <summary>
        /// The light ReversePlay image, lazily converted.
        /// </summary>
        private static ImageSource ReversePlay_Light_16x16
        {
            get
            {
                if (m_ReversePlay_Light_16x16 == null)
                {
                    m_ReversePlay_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.ReversePlay_Light_16x16);
                }

                return m_ReversePlay_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the ReversePlay variant on each read.
        /// </summary>
        public static ImageSource ReversePlay_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return ReversePlay_Dark_16x16;
                }
                else
                {
                    return ReversePlay_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark ReverseRecord image, which has a cache separate from Record's.
        /// </summary>
        private static ImageSource ReverseRecord_Dark_16x16
        {
            get
            {
                if (m_ReverseRecord_Dark_16x16 == null)
                {
                    m_ReverseRecord_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.ReverseRecord_Dark_16x16);
                }

                return m_ReverseRecord_Dark_16x16;
            }
        }

        /// <summary>
        /// The light ReverseRecord image, lazily converted.
        /// </summary>
        private static ImageSource ReverseRecord_Light_16x16
        {
            get
            {
                if (m_ReverseRecord_Light_16x16 == null)
                {
                    m_ReverseRecord_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.ReverseRecord_Light_16x16);
                }

                return m_ReverseRecord_Light_16x16;
            }
        }

        /// <summary>
        /// Theme-dependent ReverseRecord icon.
        /// </summary>
        public static ImageSource ReverseRecord_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return ReverseRecord_Dark_16x16;
                }
                else
                {
                    return ReverseRecord_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark DisplayPath image, cached after first use.
        /// </summary>
        private static ImageSource DisplayPath_Dark_16x16
        {
            get
            {
                if (m_DisplayPath_Dark_16x16 == null)
                {
                    m_DisplayPath_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.DisplayPath_Dark_16x16);
                }

                return m_DisplayPath_Dark_16x16;
            }
        }

        /// <summary>
        /// The light DisplayPath image, cached after first use.
        /// </summary>
        private static ImageSource DisplayPath_Light_16x16
        {
            get
            {
                if (m_DisplayPath_Light_16x16 == null)
                {
                    m_DisplayPath_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.DisplayPath_Light_16x16);
                }

                return m_DisplayPath_Light_16x16;
            }
        }

        /// <summary>
        /// Selects the DisplayPath variant from the theme view model.
        /// </summary>
        public static ImageSource DisplayPath_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return DisplayPath_Dark_16x16;
                }
                else
                {
                    return DisplayPath_Light_16x16;
                }
            }
        }

        /// <summary>
        /// The dark Explosion image, converted once.
        /// </summary>
        private static ImageSource Explosion_Dark_16x16
        {
            get
            {
                if (m_Explosion_Dark_16x16 == null)
                {
                    m_Explosion_Dark_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Explosion_Dark_16x16);
                }

                return m_Explosion_Dark_16x16;
            }
        }

        /// <summary>
        /// The light Explosion image, converted once.
        /// </summary>
        private static ImageSource Explosion_Light_16x16
        {
            get
            {
                if (m_Explosion_Light_16x16 == null)
                {
                    m_Explosion_Light_16x16 = ImageCache._ConvertBitmapToImageSource(Resources.Explosion_Light_16x16);
                }

                return m_Explosion_Light_16x16;
            }
        }

        /// <summary>
        /// Returns the Explosion variant for the current theme. Like the other public getters, it
        /// reads the theme at call time.
        /// </summary>
        public static ImageSource Explosion_16x16
        {
            get
            {
                if (
                    AnimationColorThemeViewModel.Instance != null
                    && AnimationColorThemeViewModel.Instance.UseDarkIcons == true
                    )
                {
                    return Explosion_Dark_16x16;
                }
                else
                {
                    return Explosion_Light_16x16;
                }
            }
        }

        /// <summary>
        /// Turns a GDI+ bitmap into a WPF image in a fixed order: get a GDI handle, copy it into a
        /// BitmapSource, then free the handle. The result is wrapped in a CroppedBitmap that spans
        /// the whole image. All lazy getters call this.
        /// </summary>
        private static ImageSource _ConvertBitmapToImageSource(System.Drawing.Bitmap bmp)
        {
            // A null resource gives back null instead of throwing. The lazy getters then store
            // null, which they treat as not cached yet.
            if (bmp == null)
            {
                return null;
            }
            // GetHbitmap allocates a new GDI bitmap handle containing the pixels. The caller owns
            // that handle and has to free it with DeleteObject.
            var handle = bmp.GetHbitmap();
            // IntPtr.Zero means no palette, Int32Rect.Empty means the whole bitmap, and empty size
            // options keep the native size. So a 16x16 resource yields a 16x16 BitmapSource with
            // the pixels copied into WPF memory.
            var source = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            // This runs only after the line above has copied the pixels, so freeing the handle
            // here does not affect source. Moving it earlier would hand WPF a handle that is
            // already released.
            ImageCache.DeleteObject(handle);
            // The crop rectangle starts at 0,0 and uses the source's own PixelWidth and
            // PixelHeight, for example Int32Rect(0, 0, 16, 16) for a 16x16 icon. No pixels are
            // removed, and the caller receives a CroppedBitmap whose Source is the interop bitmap.
            return new CroppedBitmap(source, new Int32Rect(0, 0, source.PixelWidth, source.PixelHeight));
        }
    }

}
