// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): ImageSource, Easing, Keyboard, OnPlatform and the view animations (complete at once, nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates image sources, easing curves, keyboards, per-platform values and view animations,
    /// where each animation takes effect at once and only its task waits out the given length.
    /// </summary>
    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty => false;

        public static ImageSource FromFile(string file)
        {
            return new FileImageSource { File = file };
        }

        public static ImageSource FromStream(Func<Stream> stream)
        {
            // The delegate runs synchronously when Stream is invoked and the token is ignored;
            // Xamarin.Forms runs it through Task.Run with the token.
            return new StreamImageSource { Stream = token => Task.FromResult(stream()) };
        }

        public static ImageSource FromUri(Uri uri)
        {
            // No check is made here; Xamarin.Forms throws ArgumentException when uri is relative.
            return new UriImageSource { Uri = uri };
        }

        public static implicit operator ImageSource(string source)
        {
            if (source == null)
            {
                return null;
            }
            return Uri.TryCreate(source, UriKind.Absolute, out Uri uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        }

        public static implicit operator ImageSource(Uri uri)
        {
            return uri == null ? null : FromUri(uri);
        }
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), null);

        public string File
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }

        public override bool IsEmpty => string.IsNullOrEmpty(File);

        public static implicit operator FileImageSource(string file)
        {
            return (FileImageSource)FromFile(file);
        }

        public static implicit operator string(FileImageSource file)
        {
            return file?.File;
        }

        public override string ToString()
        {
            return "File: " + File;
        }
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }

        public override bool IsEmpty => Stream == null;
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }

        public override bool IsEmpty => Uri == null;
    }

    public class Easing
    {
        readonly Func<double, double> m_Function;

        public Easing(Func<double, double> easingFunc)
        {
            m_Function = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc));
        }

        public double Ease(double v)
        {
            return m_Function(v);
        }

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
        public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2.0 + 0.5);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1.0, 3.0) + 1.0);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? Math.Pow(x * 2.0, 3.0) / 2.0 : (Math.Pow((x - 1) * 2.0, 3.0) + 2.0) / 2.0);

        public static implicit operator Easing(Func<double, double> func)
        {
            return new Easing(func);
        }
    }

    public class Keyboard
    {
        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Text { get; } = new Keyboard("Text");
        public static Keyboard Plain { get; } = new Keyboard("Plain");
        public static Keyboard Chat { get; } = new Keyboard("Chat");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Url { get; } = new Keyboard("Url");

        readonly string m_Name;

        Keyboard(string name)
        {
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    /// <summary>One platform's value of an OnPlatform.</summary>
    [ContentProperty("Value")]
    public class On
    {
        public IList<string> Platform { get; set; } = new List<string>();
        public object Value { get; set; }
    }

    /// <summary>Picks the value for Device.RuntimePlatform.</summary>
    [ContentProperty("Platforms")]
    public class OnPlatform<T>
    {
        bool m_HasDefault;
        T m_Default;

        public IList<On> Platforms { get; } = new List<On>();

        public T Default
        {
            get { return m_Default; }
            set
            {
                m_HasDefault = true;
                m_Default = value;
            }
        }

        T m_Android, m_iOS;
        bool m_HasAndroid, m_HasiOS;

        public T Android
        {
            get { return m_Android; }
            set
            {
                m_HasAndroid = true;
                m_Android = value;
            }
        }

        public T iOS
        {
            get { return m_iOS; }
            set
            {
                m_HasiOS = true;
                m_iOS = value;
            }
        }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            foreach (On on in onPlatform.Platforms)
            {
                if (on.Platform != null && on.Platform.Contains(Device.RuntimePlatform))
                {
                    object value = on.Value;
                    return TypeConversion.TryConvert(ref value, typeof(T)) ? (T)value : default(T);
                }
            }
            if (Device.RuntimePlatform == Device.Android && onPlatform.m_HasAndroid)
            {
                return onPlatform.m_Android;
            }
            if (Device.RuntimePlatform == Device.iOS && onPlatform.m_HasiOS)
            {
                return onPlatform.m_iOS;
            }
            return onPlatform.m_HasDefault ? onPlatform.m_Default : default(T);
        }
    }

    /// <summary>Animations: nothing is drawn, so each one sets its end values at once and completes when its length has passed.</summary>
    public static class ViewExtensions
    {
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Finish(length);
        }

        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.Rotation = rotation;
            return Finish(length);
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.Scale = scale;
            return Finish(length);
        }

        public static Task<bool> ScaleXTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.ScaleX = scale;
            return Finish(length);
        }

        public static Task<bool> ScaleYTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.ScaleY = scale;
            return Finish(length);
        }

        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Finish(length);
        }

        /// <summary>
        /// Every animation's easing argument is ignored and the task always ends with false after
        /// the delay; in Xamarin.Forms the value moves over the length along the easing, and the
        /// task gives true if the animation is cancelled.
        /// </summary>
        static Task<bool> Finish(uint length)
        {
            return Task.Delay((int)length).ContinueWith(_ => false, TaskScheduler.Default);
        }

        /// <summary>
        /// Does nothing here, so pending tasks still finish with false; in Xamarin.Forms it aborts
        /// the view's running animations, whose tasks then give true.
        /// </summary>
        public static void CancelAnimations(this VisualElement view)
        {
        }
    }
}
