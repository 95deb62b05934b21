using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CraftNative.Core.DisplayObjects;
using CraftNative.Resources.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CraftNative.Core.Services
{
    // The shape contents shipped beside the program: Contents/contents.json lists the object panel's categories,
    // Contents/<category>/<file> holds the SVG of a content made of several paths.
    public static class ContentsLoader
    {
        const int DefaultThumbnailSize = 48;

        static string ContentsFolder => Path.Combine(AppContext.BaseDirectory, "Contents");

        // The SVG text of a content file, or null when it is not there.
        public static string GetContentSvgData(string category, string fileName)
        {
            var path = Path.Combine(ContentsFolder, category, fileName);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        // The categories with their contents; a content takes its category's id and the default colors and sizes it does not name.
        public static List<ObjectCategory> LoadObjectCategories()
        {
            var json = File.ReadAllText(Path.Combine(ContentsFolder, "contents.json"));
            var categories = JsonConvert.DeserializeObject<List<ObjectCategory>>(json, new StringEnumConverter());
            foreach (var category in categories)
            {
                foreach (var data in category.SubCategories.SelectMany(subCategory => subCategory.ObjectDatas))
                {
                    data.ObjectCategoryId = category.Id;
                    data.Fill = data.Fill ?? Colors.DefaultShapeFillColor;
                    data.Stroke = data.Stroke ?? Colors.DefaultShapeLineColor;
                    data.StrokeWidth = data.StrokeWidth > 0 ? data.StrokeWidth : 1;
                    data.ThumbnailWidth = data.ThumbnailWidth > 0 ? data.ThumbnailWidth : DefaultThumbnailSize;
                    data.ThumbnailHeight = data.ThumbnailHeight > 0 ? data.ThumbnailHeight : DefaultThumbnailSize;
                    if (!string.IsNullOrEmpty(data.SvgFileName))
                    {
                        data.SvgData = GetContentSvgData(category.Type.ToString().ToLower(), data.SvgFileName);
                    }
                }
            }
            return categories;
        }
    }
}
