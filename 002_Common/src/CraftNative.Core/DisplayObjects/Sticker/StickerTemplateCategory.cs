/*
 * Groups sticker templates under one category. The shown label is looked up in the localized
 * resources on each read.
 */
using System.Collections.Generic;
using System.Linq;
using CraftNative.Core.Models.Sticker;
using CraftNative.Resources.Strings;

namespace CraftNative.Core.DisplayObjects.Sticker
{
	using Resources = CraftNative.Resources.Strings.Resources;
	public class StickerTemplateCategory
	{
		public string Category {
			get
			{
				// Other and any category value not listed share the last branch, so both show the
				// "other" label.
				switch (CategoryType)
				{
					case StickerCategory.Frame:
						return Resources.LABEL_STICKER_CATEGORY_FRAME;
					case StickerCategory.OnePoint:
						return Resources.LABEL_STICKER_CATEGORY_ONEPOINT;
					case StickerCategory.Border:
						return Resources.LABEL_STICKER_CATEGORY_BORDER;
					case StickerCategory.Other:
					default:
						return Resources.LABEL_STICKER_CATEGORY_OTHER;
				}
			}	 
		}

		public StickerCategory CategoryType { get; }

		public List<StickerTemplateDisplayObject> Templates { get;  }

		public StickerTemplateCategory(StickerCategory category, IEnumerable<StickerTemplateDisplayObject> templates)
		{
			CategoryType = category;
			// The templates are copied into a new list here, so later changes to the source
			// sequence do not reach this object; a null sequence makes ToList throw.
			Templates = templates.ToList();
		}

	}
}
