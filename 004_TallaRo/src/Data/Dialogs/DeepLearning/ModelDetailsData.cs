using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning {
  /// <summary>
  /// Model details data.
  /// </summary>
  public class ModelDetailsData {
    /// <summary>
    /// List of data items.
    /// </summary>
    public List<ModelDetailsItem> Items { get; set; } = new List<ModelDetailsItem>();

    /// <summary>
    /// Creates or gets new <see cref="ModelDetailsItem"/> from Items.
    /// </summary>
    /// <param name="category">Category name in Items.</param>
    /// <param name="name">Existing or new name in Items.</param>
    /// <returns><see cref="ModelDetailsItem"/> which exist in Items or new.</returns>
    public ModelDetailsItem NewOrExistingItem(string category, string name) {
      // A name matches either the display or the internal name, but only within the same category;
      // the first match wins.
      var foundItem = Items.FirstOrDefault(i => (i.Name == name || i.InternalName == name) && i.Category == category);
      if (foundItem != null) {
        return foundItem;
      }

      // New items start with the internal name equal to the display name and with null stored and
      // current values.
      var newItem = new ModelDetailsItem();
      newItem.Category = category;
      newItem.Name = name;
      newItem.InternalName = name;
      Items.Add(newItem);

      return newItem;
    }

    /// <summary>
    /// Remove <see cref="ModelDetailsItem"/> from Items.
    /// </summary>
    /// <param name="internalName"><see cref="ModelDetailsItem"/> name to find in Items.</param>
    public void RemoveByName(string internalName) {
      // Removes every item with this internal name across all categories, not just the first.
      Items.RemoveAll(i => i.InternalName == internalName);
    }

    /// <summary>
    /// Clears stored data. Does not delete <see cref="ModelDetailsItem"/> from Items.
    /// </summary>
    /// <param name="internalName"><see cref="ModelDetailsItem"/> name to find in Items.</param>
    public void ClearStoredData(string internalName) {
      // Only the first item with this internal name is cleared, whatever its category.
      var item = Items.FirstOrDefault(i => i.InternalName == internalName);
      if (item != null) {
        // Set to an empty string rather than null, so readers of the value see "" after clearing.
        item.StoredValue = string.Empty;
      }
    }

    /// <summary>
    /// Clears current value. Does not delete <see cref="ModelDetailsItem"/> from Items.
    /// </summary>
    /// <param name="internalName"><see cref="ModelDetailsItem"/> name to find in Items.</param>
    public void ClearCurrentValue(string internalName) {
      var item = Items.FirstOrDefault(i => i.InternalName == internalName);
      if (item != null) {
        item.CurrentValue = string.Empty;
      }
    }

    /// <summary>
    /// Adds new <see cref="ModelDetailsItem"/> to Items. 
    /// </summary>
    public void Add(string category, string name, string internalName, string storedValue, string currentValue = null) {
      // No duplicate check here, unlike NewOrExistingItem; repeated calls add repeated items.
      Items.Add(new ModelDetailsItem {
        Category = category,
        Name = name,
        InternalName = internalName,
        StoredValue = storedValue,
        CurrentValue = currentValue
      });
    }
  }

  /// <summary>
  /// Helper to have <see cref="ModelDetailsData.Items"/>.
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("{Category}/{Name}: {StoredValue} {CurrentValue}")]
  public class ModelDetailsItem {
    /// <summary>
    /// Category for this item. Ex. Training settings, statistics, etc.
    /// </summary>
    public string Category { get; set; }

    /// <summary>
    /// Name of item. User readable. Ex. Learning rate.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Name used internally by <see cref="ModelDetailsData"/>.
    /// </summary>
    public string InternalName { get; set; }

    /// <summary>
    /// Stored value showed to user. xml description string.
    /// </summary>
    public string StoredValue { get; set; }

    /// <summary>
    /// Current value showed to user. Ex. Current edited value.
    /// </summary>
    public string CurrentValue { get; set; }
  }
}
