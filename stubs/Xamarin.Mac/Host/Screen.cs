// Stand-in for what a person sees on the Mac's screen (macOS host): the "screen" listing of windows, view trees and the main menu, and views drawn into bitmaps.
using System;
using System.Linq;
using System.Text;
using AppKit;
using CoreGraphics;
using SkiaSharp;
using WebKit;

namespace Xamarin.Mac.Host
{
    /// <summary>
    /// Print builds a text picture of the app from NSApplication's windows, with key, main and
    /// modal flags and sizes. It descends each window's view tree, listing control values and
    /// disabled or hidden marks, and does not descend below a hidden view. It then lists the main
    /// menu, leaving out hidden and separator items, through MenuLine. Renderer fits the given rect
    /// to the bitmap and flips the y axis for unflipped views. For each view it draws the layer
    /// background, then DrawRect, then each subview through its superview transform, then the
    /// border, with an NSGraphicsContext pushed around the view.
    /// </summary>
    static class Screen
    {
        // Each visible window front to back with its view tree, then the main menu's visible items.
        internal static string Print()
        {
            var app = NSApplication.SharedApplication;
            var text = new StringBuilder();
            foreach (var window in app.Windows)
            {
                var flags = (window == app.KeyWindow ? " [key]" : "") + (window == app.MainWindow ? " [main]" : "") + (window == app.ModalWindow ? " [modal]" : "");
                text.AppendLine($"window \"{window.Title}\" {window.GetType().Name} {(double)window.Frame.Width}x{(double)window.Frame.Height}{flags}");
                View(text, window.ContentView, 1);
            }
            text.AppendLine("menu");
            foreach (var item in app.MainMenu?.Items ?? new NSMenuItem[0])
            {
                Menu(text, item, 1);
            }
            return text.ToString().TrimEnd();
        }

        static void View(StringBuilder text, NSView view, int depth)
        {
            text.Append(' ', depth * 2).Append(view.GetType().Name);
            if (!string.IsNullOrEmpty(view.Identifier))
            {
                text.Append(" #").Append(view.Identifier);
            }
            var value = view is NSPopUpButton popUp ? $"\"{popUp.TitleOfSelectedItem}\" ({popUp.IndexOfSelectedItem} of {popUp.ItemCount})"
                : view is NSButton button ? $"\"{button.Title}\"" + (button.Toggles || button.State != NSCellStateValue.Off ? $" state={button.State.ToString().ToLowerInvariant()}" : "")
                : view is NSSecureTextField secure ? $"\"{new string('•', secure.StringValue.Length)}\""
                : view is NSTextField field ? $"\"{field.StringValue}\""
                : view is NSTextView textView ? $"\"{textView.Value}\""
                : view is NSImageView image ? $"image={image.Image?.Name ?? (image.Image == null ? "none" : "drawn")}"
                : view is WKWebView web ? $"url={web.Url}"
                : view is NSTableView table ? $"rows={table.RowCount} selected=[{string.Join(",", table.SelectedRows)}]"
                : view is NSCollectionView collection ? $"items={collection.AllPaths().Count()} selected=[{string.Join(",", collection.SelectionIndexes)}]"
                : view is NSTableRowView row && row.Selected ? "[selected]" : null;
            if (value != null)
            {
                text.Append(' ').Append(value);
            }
            text.Append(view is NSControl control && !control.Enabled ? " [disabled]" : "").AppendLine(view.Hidden ? " [hidden]" : "");
            if (!view.Hidden)
            {
                foreach (var sub in view.Subviews)
                {
                    View(text, sub, depth + 1);
                }
            }
        }

        // Validated first, as AppKit does before a menu is shown, since validation may set the title and state.
        internal static string MenuLine(NSMenuItem item)
        {
            var enabled = item.Validate();
            return $"{UserActions.MenuName(item)} \"{item.Title}\"{(enabled ? "" : " [disabled]")}{(item.State == NSCellStateValue.On ? " [on]" : "")}{(item.HasSubmenu ? " >" : "")}";
        }

        static void Menu(StringBuilder text, NSMenuItem item, int depth)
        {
            if (item.Hidden || item.IsSeparatorItem)
            {
                return;
            }
            text.Append(' ', depth * 2).AppendLine(MenuLine(item));
            foreach (var sub in item.Submenu?.Items ?? new NSMenuItem[0])
            {
                Menu(text, sub, depth + 1);
            }
        }
    }

    // Draws a view and its subviews through DrawRect, each in its own coordinates, with its layer's colour under and border over it.
    static class Renderer
    {
        internal static void Render(NSView view, CGRect rect, SKBitmap target)
        {
            using (var canvas = new SKCanvas(target))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Scale(target.Width / (float)rect.Width, target.Height / (float)rect.Height);
                if (!view.IsFlipped)
                {
                    canvas.Translate(0, (float)rect.Height);
                    canvas.Scale(1, -1);
                }
                canvas.Translate(-(float)rect.X, -(float)rect.Y);
                Draw(view, canvas);
            }
        }

        static void Draw(NSView view, SKCanvas canvas)
        {
            if (view.Hidden)
            {
                return;
            }
            var bounds = view.Bounds.ToSKRect();
            var layer = view.WantsLayer ? view.Layer : null;
            var radius = (float)(layer?.CornerRadius ?? 0);
            canvas.Save();
            canvas.ClipRect(bounds);
            NSGraphicsContext.Push(new NSGraphicsContext(canvas));
            try
            {
                if (layer?.BackgroundColor != null)
                {
                    using (var paint = new SKPaint { Color = layer.BackgroundColor.Color, IsAntialias = true })
                    {
                        canvas.DrawRoundRect(bounds, radius, radius, paint);
                    }
                }
                canvas.Save();
                view.DrawRect(view.Bounds);
                canvas.Restore();
                foreach (var sub in view.Subviews)
                {
                    canvas.Save();
                    var matrix = sub.ToSuperview(view.IsFlipped);
                    canvas.Concat(ref matrix);
                    Draw(sub, canvas);
                    canvas.Restore();
                }
                if (layer?.BorderColor != null && layer.BorderWidth > 0)
                {
                    var width = (float)layer.BorderWidth;
                    using (var paint = new SKPaint { Color = layer.BorderColor.Color, IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = width })
                    {
                        canvas.DrawRoundRect(SKRect.Inflate(bounds, -width / 2, -width / 2), radius, radius, paint);
                    }
                }
            }
            finally
            {
                NSGraphicsContext.Pop();
                canvas.Restore();
            }
        }
    }
}
