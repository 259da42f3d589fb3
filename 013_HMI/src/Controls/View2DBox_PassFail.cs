using System.ComponentModel;
using System.Drawing;

using HMI;

namespace HMI.Controls
{
  /// <summary>
  /// <see cref="View2DBoxPassFailPrimitive"/> specific implementation of <see cref="BaseView2DBox"/> class.
  /// </summary>
  [HMITranslatedDescriptionAttribute("Displays dynamically generated image and a set of 2D primitives color coded as pass/fail.")]
  [ToolboxBitmap(typeof(VideoBox), "View2D.png")]
  public class View2DBox_PassFail : BaseView2DBox
  {
    /// <summary>
    /// Collection of status information for primitives with different boolean state,
    /// bound to specific boolean ports.
    /// </summary>
    private View2DBoxStatus[] dataStatus;
    /// <summary>
    /// Color used for primitives in state Nil (undefined)
    /// </summary>
    private Color unknownColor = Color.Cyan;
    /// <summary>
    /// Color used for primitives in state Fail (False)
    /// </summary>
    private Color failColor = Color.Red;
    /// <summary>
    /// Color used for primitives in state Pass (True)
    /// </summary>
    private Color passColor = Color.FromArgb(10, 255, 10);

    /// <summary>
    /// Default constructor creating 16 abstract status entries and bounding each one of them to
    /// selected primitive.
    /// </summary>
    public View2DBox_PassFail()
      :base()
    {
      //create all requested status objects, bind each of them to some
      //fixed primitive
      this.dataStatus = new View2DBoxStatus[16];
      //link primitives and their status objects together
      for (int i = 0; i < 16; i++)
      {
        // The cast holds only while each fixed primitive is a View2DBoxPassFailPrimitive, as
        // CreateFixedPrimitive returns; any other type throws InvalidCastException. Entry i backs
        // Status(i+1), so index 0 is Status1 and 15 is Status16. Field initializers run before the
        // base constructor, so the colour fields already hold their defaults whenever
        // CreateFixedPrimitive runs.
        this.dataStatus[i] = new View2DBoxStatus((View2DBoxPassFailPrimitive)this.GetFixedPrimitive(i));
      }
    }

    /// <summary>
    /// <see cref="BaseView2DBox.CreateFixedPrimitive"/>.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    protected override View2DBoxPrimitive CreateFixedPrimitive(int index)
    {
      // basic setup of empty pass-fail primitives pointing to corresponding
      // fixed boolean variables via indexes
      return new View2DBoxPassFailPrimitive(this, index,
        this.passColor,
        this.failColor,
        this.unknownColor);
    }

    /// <summary>
    /// Updates colors of primitives bound to pass/fail status based on
    /// current assigned color values
    /// </summary>
    private void UpdateStatusColors()
    {
      // All three colours go to every entry, even when only one changed, so each entry always
      // holds the current set of three.
      for (int i = 0; i < this.dataStatus.Length; i++)
        this.dataStatus[i].SetColors(this.passColor, this.failColor, this.unknownColor);
    }

    #region public properties

    /// <summary>
    /// Color assigned to primitives representin disabled content
    /// or primitives with undefined (Nil) pass/fail status.
    /// </summary>
    [Browsable(true), HMIBrowsable(true), DefaultValue(typeof(Color), "Cyan")]
    [Category("Appearance"),
    HMITranslatedDescriptionAttribute("Defines color of primitives in unknown state (state value equal Nil)")]
    public Color UnknownColor
    {
      // Reads the stored colour only; entries are updated by the setter, not on read.
      get { return this.unknownColor; }
      set
      {
        // Color equality also compares the colour name, so Color.Cyan and FromArgb(0, 255, 255)
        // count as different and still trigger a re-colour of all sixteen entries.
        if (this.unknownColor != value)
        {
          // The field must be written first, because UpdateStatusColors reads the fields, not the
          // new value.
          this.unknownColor = value;
          // Re-colours all sixteen entries, not just those in the unknown state.
          this.UpdateStatusColors();
        }
      }
    }

    /// <summary>
    /// Color assigned to primitives with False pass/fail status.
    /// </summary>
    [Browsable(true), HMIBrowsable(true), DefaultValue(typeof(Color), "Red")]
    [Category("Appearance"),
    HMITranslatedDescriptionAttribute("Defines color of primitives in fail state (state value equal False)")]
    public Color FailColor
    {
      // DefaultValue "Red" must keep matching the field initializer, or the designer would write
      // out or reset to the wrong colour.
      get { return this.failColor; }
      set
      {
        // An unchanged value skips the sixteen-entry update.
        if (this.failColor != value)
        {
          // Stored before the update for the same reason as UnknownColor.
          this.failColor = value;
          this.UpdateStatusColors();
        }
      }
    }

    /// <summary>
    /// Color assigned to primitives with True pass/fail status.
    /// "#0AFF0A"
    /// </summary>
    [Browsable(true), HMIBrowsable(true), DefaultValue(typeof(Color), "#0AFF0A")]
    [Category("Appearance")]
    [HMITranslatedDescriptionAttribute("Defines color of primitives in pass state (state value equal True)")]
    public Color PassColor
    {
      // The default "#0AFF0A" is hex for the initializer FromArgb(10, 255, 10): 0x0A is 10, 0xFF
      // is 255. Both must change together.
      get { return this.passColor; }
      set
      {
        // An unchanged value skips the update, with the same name-aware equality as UnknownColor.
        if (this.passColor != value)
        {
          // Stored before the update, since UpdateStatusColors reads the fields.
          this.passColor = value;
          this.UpdateStatusColors();
        }
      }
    }

    #endregion
    #region dynamic ports

    #region bool <-> FIXED1
    /// <summary>
    /// Pass/Fail status of the first primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 1st primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 11)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status1 { get { return this.dataStatus[0]; } }
    #endregion
    #region bool <-> FIXED2
    /// <summary>
    /// Pass/Fail status of the second primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 2nd primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 21)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status2 { get { return this.dataStatus[1]; } }
    #endregion
    #region bool <-> FIXED3
    /// <summary>
    /// Pass/Fail status of the third primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 3rd primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 31)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status3 { get { return this.dataStatus[2]; } }
    #endregion
    #region bool <-> FIXED4
    /// <summary>
    /// Pass/Fail status of the fourth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 4th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 41)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status4 { get { return this.dataStatus[3]; } }
    #endregion
    #region bool <-> FIXED5
    /// <summary>
    /// Pass/Fail status of the fifth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 5th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 51)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status5 { get { return this.dataStatus[4]; } }
    #endregion
    #region bool <-> FIXED6
    /// <summary>
    /// Pass/Fail status of the sixth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 6th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 61)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status6 { get { return this.dataStatus[5]; } }
    #endregion
    #region bool <-> FIXED7
    /// <summary>
    /// Pass/Fail status of the seventh primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 7th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 71)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status7 { get { return this.dataStatus[6]; } }
    #endregion
    #region bool <-> FIXED8
    /// <summary>
    /// Pass/Fail status of the eight primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 8th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 81)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status8 { get { return this.dataStatus[7]; } }
    #endregion
    #region bool <-> FIXED9
    /// <summary>
    /// Pass/Fail status of the ninth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 9th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 91)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status9 { get { return this.dataStatus[8]; } }
    #endregion
    #region bool <-> FIXED10
    /// <summary>
    /// Pass/Fail status of the tenth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 10th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 101)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status10 { get { return this.dataStatus[9]; } }
    #endregion
    #region bool <-> FIXED11
    /// <summary>
    /// Pass/Fail status of the eleventh primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 11th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 111)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status11 { get { return this.dataStatus[10]; } }
    #endregion
    #region bool <-> FIXED12
    /// <summary>
    /// Pass/Fail status of the twelveth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 12th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 121)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status12 { get { return this.dataStatus[11]; } }
    #endregion
    #region bool <-> FIXED13
    /// <summary>
    /// Pass/Fail status of the thirteenth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 13th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 131)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status13 { get { return this.dataStatus[12]; } }
    #endregion
    #region bool <-> FIXED14
    /// <summary>
    /// Pass/Fail status of the fourteenth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 14th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 141)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status14 { get { return this.dataStatus[13]; } }
    #endregion
    #region bool <-> FIXED15
    /// <summary>
    /// Pass/Fail status of the fifteenth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 15th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 151)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status15 { get { return this.dataStatus[14]; } }
    #endregion
    #region bool <-> FIXED16
    /// <summary>
    /// Pass/Fail status of the sixteenth primitive.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [HMITranslatedDescriptionAttribute("Pass/Fail status of 16th primitive shown in preview.")]
    [HMIPortProperty(HMIPortDirection.Input, SortingOrder = 161)]
    [GarmetraType("View2DStatus", IsNillable = true)]
    public View2DBoxStatus Status16 { get { return this.dataStatus[15]; } }
    #endregion

    #endregion
  }
}
