// Stand-in for the Windows Phone SDK, its ad SDK and the phone (Host): only what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Scripting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class RoutedEventArgs : EventArgs { }
    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public class UIElement
    {
        /// <summary>
        /// Every element has Children here, whereas on the phone only panels and other containers
        /// hold children.
        /// </summary>
        public List<object> Children = new();
        public event MouseButtonEventHandler MouseLeftButtonDown;
        internal virtual void Tap() => MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
        public override string ToString() => string.Concat(Children);
    }

    public class Application
    {
        public object RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Opens a plain file under the program's folder rather than a resource packed into the
        /// app.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uri) =>
            new StreamResourceInfo { Stream = File.OpenRead(AppContext.BaseDirectory + uri.OriginalString.TrimStart('/')) };

        public static void LoadComponent(object component, Uri uri) =>
            Build(XElement.Load(GetResourceStream(uri).Stream), component, component);

        static object Build(XElement xaml, object root, object o = null)
        {
            o ??= Activator.CreateInstance(typeof(Application).Assembly.GetTypes().First(t => t.Name == xaml.Name.LocalName));
            Type type = o.GetType();
            foreach (var a in xaml.Attributes())
            {
                if (a.Name.LocalName == "Name")
                    Host.Field(root, a.Value).SetValue(root, o);
                else if (type.GetEvent(a.Name.LocalName) is EventInfo e)
                    e.AddEventHandler(o, Delegate.CreateDelegate(e.EventHandlerType, root, a.Value));
                else if (type.GetProperty(a.Name.LocalName) is PropertyInfo p)
                    p.SetValue(o, p.PropertyType == typeof(Uri) ? new Uri(a.Value, UriKind.Relative) : a.Value);
            }
            foreach (var child in xaml.Elements())
            {
                if (child.Name.LocalName.Split('.') is [_, string property])
                    type.GetProperty(property).SetValue(o, Build(child.Elements().Single(), root));
                else
                    ((UIElement)o).Children.Add(Build(child, root));
            }
            return o;
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo { public Stream Stream { get; set; } }
}

namespace System.Windows.Input
{
    public enum Key { Enter }
    public class KeyEventArgs : RoutedEventArgs { public Key Key { get; set; } }
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Controls
{
    public class Grid : UIElement { }

    public class Button : UIElement
    {
        /// <summary>
        /// Content is a string here, whereas on the phone it is an object that can hold any
        /// element.
        /// </summary>
        public string Content { get; set; }
        public event RoutedEventHandler Click;
        internal override void Tap() => Click?.Invoke(this, new RoutedEventArgs());
        public override string ToString() => $"[{Content}]\n";
    }

    public class TextBox : UIElement
    {
        bool selected;
        public string Text { get; set; } = "";
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public void SelectAll() => selected = true;
        internal override void Tap() => GotFocus?.Invoke(this, new RoutedEventArgs());

        // As on the phone, typing replaces the selected text, else goes after the text.
        internal void Type(string text)
        {
            Tap();
            Text = (selected ? "" : Text) + text;
            selected = false;
            // A single KeyUp with Key.Enter stands for the whole typed text, whereas the phone
            // raises KeyUp for each key.
            KeyUp?.Invoke(this, new KeyEventArgs { Key = Key.Enter });
        }

        public override string ToString() => $"[{Text}]\n";
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }
    public class NavigationFailedEventArgs : EventArgs { }
    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationService
    {
        readonly Stack<PhoneApplicationPage> pages = new();
        public PhoneApplicationPage Content => pages.Peek();
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public void Navigate(Uri uri)
        {
            // Only an address of exactly "/TypeName.xaml" finds a page, so an address with a query
            // string, which the phone passes on to the page, throws here. The page is also built
            // and loaded at once, whereas the phone navigates asynchronously.
            var page = (PhoneApplicationPage)Activator.CreateInstance(typeof(Application).Assembly.GetTypes().First(t => $"/{t.Name}.xaml" == uri.OriginalString));
            page.NavigationService = this;
            pages.Push(page);
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.OnLoaded();
        }

        internal void GoBack()
        {
            pages.Pop();
            Content.OnLoaded();
        }

        public override string ToString() => $"{Content}";
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : NavigationService { }

    public class PhoneApplicationPage : UIElement
    {
        public NavigationService NavigationService { get; set; }
        public ApplicationBar ApplicationBar { get; set; }
        public event RoutedEventHandler Loaded;
        internal void OnLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
        public override string ToString() => base.ToString() + ApplicationBar;
    }

    public class WebBrowser : UIElement
    {
        static readonly IBrowsingContext Context = BrowsingContext.New(Configuration.Default
            .WithDefaultLoader(new AngleSharp.Io.LoaderOptions { IsResourceLoadingEnabled = true }).WithJs());
        IDocument page;
        public Uri Source { get; private set; }
        public event EventHandler<NavigationEventArgs> Navigated;
        public event LoadCompletedEventHandler LoadCompleted;

        // As on the phone, the page loads after the handler that asked for it has returned.
        public void Navigate(Uri uri) => Host.Later.Enqueue(() =>
        {
            page = Context.OpenAsync(uri.ToString()).Result;
            Source = new Uri(page.Url);
            Navigated?.Invoke(this, new NavigationEventArgs());
            LoadCompleted?.Invoke(this, new NavigationEventArgs());
        });

        public object InvokeScript(string name, params string[] args) =>
            Context.GetService<JsScriptingService>().GetOrCreateJint(page).Invoke(name, args).ToObject();

        public override string ToString() => $"{Source}\n{Regex.Replace(page.Body.TextContent.Trim(), @"\s+", " ")}\n";
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ApplicationBar : UIElement { }

    public class ApplicationBarIconButton : UIElement
    {
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;
        internal override void Tap() => Click?.Invoke(this, EventArgs.Empty);
        public override string ToString() => $"({Text}: {IconUri})\n";
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>
    /// Show only writes a line to the console instead of opening the Store.
    /// </summary>
    public class MarketplaceReviewTask { public void Show() => Console.WriteLine("Store: review of this app"); }

    public class MarketplaceSearchTask
    {
        public string SearchTerms { get; set; }
        public void Show() => Console.WriteLine("Store: search for " + SearchTerms);
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    public class AdControl { public static bool TestMode { get; set; } }
}

public static class Host
{
    internal static readonly Queue<Action> Later = new();

    public static void Main()
    {
        var app = new PirateBrowserPhone.App();
        app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        for (string line = ""; line != null; line = Console.ReadLine())
        {
            var page = app.RootFrame.Content;
            string[] words = line.Split(' ', 3);
            if (words[0] == "type")
                ((TextBox)Named(page, words[1])).Type(words[2]);
            else if (words[0] == "tap")
                Named(page, line[4..]).Tap();
            else if (line == "back")
                app.RootFrame.GoBack();
            while (Later.Count > 0)
                Later.Dequeue()();
            Console.WriteLine("----\n" + app.RootVisual);
        }
    }

    internal static FieldInfo Field(object page, string name) => page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

    static UIElement Named(PhoneApplicationPage page, string name) =>
        (UIElement)Field(page, name)?.GetValue(page) ?? page.ApplicationBar.Children.Cast<ApplicationBarIconButton>().First(b => b.Text == name);
}
