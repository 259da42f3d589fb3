/*
 * Delegates for OCR editor notifications, where a group is identified by a char label and items by
 * integer positions, either single or in a list.
 */
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.OcrEditors
{
    #region Delegates

    internal delegate void GroupRemovedEventHandler(object sender, char label);

    internal delegate void GroupRenamedEventHandler(object sender, char oldName, char name);

    internal delegate void ItemOperationEventHandler(object sender, int pos);

    internal delegate void ItemsMovedEventHandler(object sender, List<int> items, char name);

    internal delegate void ItemsOperationEventHandler(object sender, List<int> items);

    #endregion
}
