/*
 * Shows a struct-typed value as an expandable row whose children are the struct's fields. The
 * literal holds a list of name and value pairs, and CreateStructChilds pairs entry i with field i
 * of the struct type, which is unwrapped first when the value is optional or conditional.
 * ValueAsText caches the children's texts joined by ';', and UpdateTextValue refreshes it after
 * children change. A new value, a restore from nil or a missing child list rebuilds every child,
 * whereas UpdateValue and UpdateChilds push values into the existing children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Garmetra;
using Type = Garmetra.Type;

using ZENLEVIO.Controls.Properties;

namespace ZENLEVIO.Controls.PropertyType
{
  public class Structure : RValue
  {
    /// <summary>
    /// Set by CreateStructChilds when a field's root type is OPTIONAL or ANY; a rebuild does not
    /// clear it.
    /// </summary>
    protected bool HasNullableValues = false;

    /// <summary>
    /// Contains string with all childrens values.
    /// </summary>
    protected string ValueAsText = "";

    public Structure(PropertiesControl controller, string name, Garmetra.Type garmetraType, Struct value, BaseProperty parent, Data defaultData)
      : base(controller, name, garmetraType, value, parent)
    {
      CreateStructChilds(defaultData);
    }

    internal virtual void CreateStructChilds(Data data = null)
    {
      ValueAsText = "";

      // A value that is not a list yields no children and leaves the summary text empty.
      if (LiteralUnion.Value.TypeKind != TypeKind.LIST)
        return;

      // Optional and conditional values wrap the struct type, so field types and tips are read
      // from the unwrapped type.
      Garmetra.Type unwrappedFullType = FullType;
      if (Optional || Conditional)
        unwrappedFullType = UnwrappedType;

      List list = LiteralUnion.Value.asList();
      for (int i = 0; i < list.Count; ++i)
      {
        Struct e = list[i].asStruct();
        // Each entry is a two-element struct: element 0 holds the field name and element 1 holds
        // the field value.
        Garmetra.String fieldName = e[0].asString();
        Struct fieldValue = e[1].asStruct();

        // add field and value
        Garmetra.Type fType = unwrappedFullType.asStructType().GetFieldType(i);
        if (fType.GetRootType().Kind == TypeKind.OPTIONAL || fType.GetRootType().Kind == TypeKind.ANY)
          HasNullableValues = true;

        Data fieldData = null;
        // Field i of the supplied default is used only when that default is a STRUCT; otherwise
        // the struct type's own field default applies, or fresh data of the field type when no
        // default exists.
        if (data != null && data.TypeKind == Garmetra.TypeKind.STRUCT)
          fieldData = data.asStruct()[i];

        if (fieldData == null)
        {
          StructType structType = null;

          if (Conditional || Optional)
            structType = UnwrappedType.asStructType();
          else
            structType = FullType.asStructType();

          Garmetra.Struct defaultValue = structType.GetFieldDefault(i);
          if (defaultValue == null)
            fieldData = structType.GetFieldType(i).NewData();
          else
            fieldData = Garmetra.Type.CreateDataFromRValue(structType.GetFieldType(i), defaultValue);
        }

        var newchild = CreateFromRValue(ParentController, fieldName.Value, fType, fieldValue, fieldData, this);

        // With HIDDEN_FIELDS set, each child is marked TypeHidden and made invisible.
        if (unwrappedFullType.GetSetting(TypeSettings.HIDDEN_FIELDS))
        {
          newchild.SetState(ItemState.TypeHidden, true);
          newchild.Visible = false;
        }

        string tip = unwrappedFullType.asStructType().GetFieldTip(i);
        if (tip != null)
          newchild.Tooltip = tip;
        newchild.ValueHidden = ValueHidden;
        AddChild(newchild);
      }

      UpdateTextValue();
    }

    public override string GetValueAsString()
    {
      if (FullType.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS))
        return "";
      if (UnwrappedType != null && UnwrappedType.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS))
        return "";
      // A nil value shows as "Nil" when conditional and as "Auto" when optional; otherwise
      // children "1" and "abc" yield "{1;abc}".
      if (Conditional && IsValueNil())
        return "Nil";
      if (Optional && IsValueNil())
        return "Auto";

      return "{" + ValueAsText + "}";
    }

    public override void SetNil()
    {
      isDefaultCheckCached = false;
      ClearChilds();

      base.SetNil();
    }

    public override void UpdateChilds()
    {
      if (LiteralUnion.Value.TypeKind != TypeKind.LIST)
        return;

      // if structure has no properties, rebuild it with default mode
      if (this.Items == null)
      {
        ClearChilds();
        CreateStructChilds(this.DefaultData);
      }

      // update childs
      List list = LiteralUnion.Value.asList();
      for (int i = 0; i < list.Count; ++i)
      {
        // Child i must exist for every list entry, because each entry's value element is pushed
        // into the child at the same index.
        Struct e = list[i].asStruct()[1].asStruct();
        this.GetChild(i).UpdateValue(e);
      }
    }

    protected void UpdateTextValue()
    {
      ValueAsText = "";
      if (ChildCount > 0)
      {
        for (int i = 0; i < ChildCount; ++i)
        {
          // Children that are not RValue add no text; for example, three RValue children "1", "2"
          // and "3" give "1;2;3".
          RValue child = this.GetChild(i) as RValue;
          if (child != null)
          {
            ValueAsText += string.Format("{0}", child.GetValueAsString());
            if (i != ChildCount - 1)
              ValueAsText += ";";
          }
        }
      }
    }

    public override void SetValueFromData(Data data)
    {
      try
      {
        isDefaultCheckCached = false;
        // Redrawing stays suspended until the finally block, which also runs on the early return
        // below.
        ParentController.SuspendRedrawing();
        base.SetValueFromData(data);

        RValue pParent = Parent as RValue;

        // When the literal's type name is "ExternalData" and this row is not an ExternalStructure,
        // a new property built from the same value replaces this row, and nothing more is done
        // here.
        if (!(this is ExternalStructure) && LiteralUnion.TypeName == "ExternalData" && (pParent != null || Parent == null))
        {
          RValue prop = CreateFromRValue(ParentController, Name, FullTypeRef, Value, DefaultData, pParent);
          prop.Tooltip = Tooltip;
          ParentController.ReplaceProperty(this, prop);
          ParentController.InvalidateLayout();
          return;
        }

        ClearChilds();
        CreateStructChilds(DefaultData);
        UpdateTextValue();
        ParentController.InvalidateLayout();
      }
      finally
      {
        ParentController.ResumeRedrawing();
      }
    }

    public override void UpdateValue(object data)
    {
      // only structs can be parsed into the structure
      Struct input = data as Struct;
      if (input == null)
        return;
      // An equal value is skipped unless the row is in the Partial state, so partial rows always
      // refresh.
      if (!HasState(ItemState.Partial) && Value.Equals(input))
        return;

      base.UpdateValue(data);

      // Update localized value after every property change
      UpdateTextValue();
    }

    public override void UpdateControl()
    {
      isDefaultCheckCached = false;
      UpdateTextValue();
      base.UpdateControl();
    }

    public override void RestoreFromNil()
    {
      isDefaultCheckCached = false;
      // The base restores the value first, so the rebuilt children read the restored literal.
      base.RestoreFromNil();

      try
      {
        ParentController.SuspendRedrawing();
        ClearChilds();
        CreateStructChilds(this.DefaultData);

        // Rows without an editor or a plugin open expanded so their fields are visible.
        if (!HasEditor && !HasPlugin && Expandable)
          Expanded = true;

        UpdateControl();
        Invalidate();
      }
      finally
      {
        ParentController.ResumeRedrawing();
      }
    }

    protected override Font GetFontStyle(ColumnName columnName)
    {
      if (columnName == ColumnName.Value && !Connected)
      {
        // In manual default mode the row is bold only while it is not marked manually default;
        // otherwise a nil value that is the type's default stays normal, and a non-default value
        // turns bold while it is collapsed or its type details are hidden.
        if (IsManualDefaultMode)
        {
          if (!IsManuallyDefault)
            return ParentController.BoldFont;
        }
        else
        {
          if (IsDefaultValueOfType && IsValueNil())
            return ParentController.Font;
          if (!IsDefaultValue && (!Expanded || TypeDetailsHidden))
            return ParentController.BoldFont;
        }
      }
      return ParentController.Font;
    }
  }
}
