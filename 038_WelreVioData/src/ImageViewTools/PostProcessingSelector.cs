/*
 * Offers an image view's post-processing methods as one multiple-choice command tool. Command
 * names are cached from the helper's tip dictionary by Retranslate. Each command id is cast
 * straight to PostProcessingMethod, both to pick its icon and when it is applied to the view.
 */
using System;
using System.Linq;
using System.Drawing;

using ZENLEVIO.Common;

namespace WelreVio.Data.ImageViewTools
{
	class PostProcessingSelector: IDataViewMultipleCommandTool
	{
		String[] commands;

		public PostProcessingSelector()
		{
			Retranslate();
		}
		
		public void Retranslate()
		{
			PostProcessingHelper.Retranslate();
			// Retranslates the helper first so the cached names are in the current language; names
			// keep the dictionary's enumeration order, which CommandName indexes by position.
			commands = PostProcessingHelper.PostProcessingTipDictionary.Select(p => p.Value).ToArray();
		}

		public Image Icon
		{
			get { return PostProcessingHelper.PostProcessingImageDictionary[PostProcessingMethod.None]; }
		}

		public string Tip
		{
			get { return PostProcessingHelper.PostProcessingTip; }
		}

		public int CommandCount
		{
			get { return commands.Length; }
		}

		public string CommandName(int i)
		{
			return commands[i];
		}

		public Int32 CurrentSelection(IDataView view)
		{
			ImageView imageView = view as ImageView;
			// A view that is not an ImageView reports selection 0.
			return imageView != null ? (Int32)imageView.PostProcessingMethod : 0;
		}

		public Image CommandIcon(Int32 id)
		{
			return PostProcessingHelper.PostProcessingImageDictionary[(PostProcessingMethod)id];
		}

		public void Command(Int32 id, IDataView view)
		{
			ImageView imageView = view as ImageView;
			if (imageView == null)
				return;
			imageView.PostProcessingMethod = (PostProcessingMethod)id;
		}
	}
}
