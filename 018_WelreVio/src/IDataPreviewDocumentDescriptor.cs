/*
 * A preview descriptor that can also create a BasePreviewDocument inside a given
 * DataPreviewsPanel.
 */
namespace WelreVio
{
	internal interface IDataPreviewDocumentDescriptor : IDataPreviewDescriptor
	{
		BasePreviewDocument CreateDocument(DataPreviewsPanel parentPanel);
	}
}
