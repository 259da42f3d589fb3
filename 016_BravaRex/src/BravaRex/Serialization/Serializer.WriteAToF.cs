/*
 * Serializes values of many types through static Write overloads on the partial Serializer class,
 * each of which forwards straight to a matching Module1 routine and adds no logic of its own. For
 * every type except float there are three overloads. The two-argument Stream overload fixes
 * deepCopy at true. The three-argument Stream overload passes the caller's deepCopy through
 * unchanged. The void* overload reinterprets its pointer as a NativeAtl.BinaryWriter* and calls
 * the writer-based form of the same routine. No state is held here, so the order of writes on a
 * stream is whatever order the caller makes the calls in.
 */
namespace BravaRex.Serialization
{
   using System.ComponentModel;
   using System.IO;
   using System.Runtime.InteropServices;

   public partial class Serializer
   {
      /// <summary>
      /// float is the one type in this file with no two-argument Stream overload, so a Stream
      /// caller here must state deepCopy explicitly. This overload is also hidden from code
      /// completion, which makes it easy to overlook when browsing the API.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, float value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         // No null check or range check happens at this level, so a null stream or a NaN value
         // reaches Module1.auh exactly as given.
         Module1.auh(stream, value, deepCopy);
      }

      /// <summary>
      /// This pointer form has no deepCopy parameter. The writer-based Module1.auh overload is
      /// chosen by the BinaryWriter* argument type, not by a flag.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, float value)
      {
         // The cast is unchecked, so the caller must pass the address of a live
         // NativeAtl.BinaryWriter. Any other address is reinterpreted as one all the same.
         Module1.auh((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, FeatureClass value)
      {
         // This is the default path: Write(s, f) on a FeatureClass does the same as the hidden
         // Write(s, f, true), because the flag is fixed at true here.
         Module1.aug(stream, value, true);
      }

      /// <summary>
      /// The explicit flag is the only difference from the overload above. Write(s, f, false)
      /// reaches Module1.aug with false instead of true.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, FeatureClass value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.aug(stream, value, deepCopy);
      }

      /// <summary>
      /// The unsafe modifier is required because the signature takes a void*, so callers need an
      /// unsafe context to call this or any other pointer overload here.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, FeatureClass value)
      {
         // The cast to the global NativeAtl namespace uses the global:: prefix so that a nested
         // type or namespace named NativeAtl inside BravaRex.Serialization cannot capture the name.
         Module1.aug((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Extremum2D value)
      {
         // Every two-argument Stream overload in this file hard-codes true at its own call.
         // Changing the default therefore means editing each forwarding line, because no shared
         // constant exists.
         Module1.auf(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Extremum2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         // The flag is forwarded unchanged: Write(s, e, false) becomes Module1.auf(s, e, false).
         Module1.auf(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Extremum2D value)
      {
         // Only the routine name links this method to the Stream forms. With two arguments, the
         // call binds to the writer-based overload of Module1.auf.
         Module1.auf((global::NativeAtl.BinaryWriter*)writer, value);
      }

      /// <summary>
      /// All three Extremum1D overloads name aue. Pointing one of them at another routine would
      /// send only that path's Extremum1D values elsewhere, and nothing here would flag the
      /// mismatch.
      /// </summary>
      public static void Write(Stream stream, Extremum1D value)
      {
         Module1.aue(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Extremum1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.aue(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Extremum1D value)
      {
         // A null or stale pointer passes through the cast without any error at this level.
         Module1.aue((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Ellipse2D value)
      {
         // Removing this overload would break each Write(stream, ellipse) call. Callers that pass
         // deepCopy explicitly would still compile against the hidden form below.
         Module1.aud(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Ellipse2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.aud(stream, value, deepCopy);
      }

      /// <summary>
      /// Like every void* overload in this file, this one is hidden from completion, which keeps
      /// raw-pointer signatures out of the suggested API.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Ellipse2D value)
      {
         Module1.aud((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, EdgeScanParams3D value)
      {
         // EdgeScanParams3D and EdgeScanParams are separate overloads routed to auc and aub. The
         // compile-time type of the argument decides which routine runs.
         Module1.auc(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, EdgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.auc(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, EdgeScanParams3D value)
      {
         // The BinaryWriter behind the pointer must stay valid for the whole call, because the
         // method only reinterprets the address and does not own or check it.
         Module1.auc((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, EdgeScanParams value)
      {
         // EdgeScanParams goes to aub, which is distinct from the auc routine used by the 3D
         // variant above.
         Module1.aub(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, EdgeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.aub(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, EdgeScanParams value)
      {
         Module1.aub((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, EdgeModel2 value)
      {
         // EdgeModel2 goes to aua and EdgeModel below goes to atz. The type-to-routine mapping
         // exists only in these calls, so each of the three lines per type must be kept in step.
         Module1.aua(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, EdgeModel2 value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.aua(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, EdgeModel2 value)
      {
         // This pointer path for EdgeModel2 never sees a deepCopy value, unlike the two Stream
         // paths above it.
         Module1.aua((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, EdgeModel value)
      {
         // EdgeModel with the defaulted flag. Write(s, m) is equivalent to Write(s, m, true).
         Module1.atz(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, EdgeModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atz(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, EdgeModel value)
      {
         Module1.atz((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, EdgeGoldenTemplate value)
      {
         // EdgeGoldenTemplate defaults deepCopy to true, so callers who want false must use the
         // hidden overload that follows.
         Module1.aty(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, EdgeGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.aty(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, EdgeGoldenTemplate value)
      {
         // The method casts the pointer and forwards it to aty. Nothing is written directly in
         // this method.
         Module1.aty((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Edge1D value)
      {
         // Edge1D uses atx on all three paths, Stream with the default flag, Stream with an
         // explicit flag, and raw writer.
         Module1.atx(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Edge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atx(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Edge1D value)
      {
         Module1.atx((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DynamicThresholdParams value)
      {
         // DynamicThresholdParams follows the same three-way pattern, and its hidden overload is
         // the one to call when deepCopy must be false.
         Module1.atw(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DynamicThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atw(stream, value, deepCopy);
      }

      /// <summary>
      /// Although EditorBrowsable hides this overload, it remains public and callable. The
      /// attribute only affects what editors suggest.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DynamicThresholdParams value)
      {
         Module1.atw((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DrawingStyle value)
      {
         // DrawingStyle is written by atv. Because these methods are static, no Serializer
         // instance is needed and none is created.
         Module1.atv(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DrawingStyle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atv(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DrawingStyle value)
      {
         Module1.atv((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, double value)
      {
         // double goes to atu while float goes to auh above, so the argument's compile-time type,
         // not its numeric value, picks the routine. Write(s, 0.5) binds here because 0.5 is a
         // double literal.
         Module1.atu(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, double value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         // This is the explicit-flag double form: Write(s, 1.0, false) forwards deepCopy false to
         // atu.
         Module1.atu(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, double value)
      {
         // The writer-based atu overload is chosen by the BinaryWriter* parameter, and value stays
         // a double with no conversion on the way.
         Module1.atu((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DetectFeaturesModelId value)
      {
         // DetectFeaturesModelId, DetectAnomalies2ModelId and DetectAnomalies1ModelId each have
         // their own routine, att, ats and atr in that order, so one overload set per type is
         // needed.
         Module1.att(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DetectFeaturesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.att(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DetectFeaturesModelId value)
      {
         Module1.att((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DetectAnomalies2ModelId value)
      {
         // This is the defaulted form for DetectAnomalies2ModelId. Writing a
         // DetectAnomalies1ModelId instead selects the atr group below at compile time.
         Module1.ats(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DetectAnomalies2ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ats(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DetectAnomalies2ModelId value)
      {
         Module1.ats((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DetectAnomalies1ModelId value)
      {
         Module1.atr(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DetectAnomalies1ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atr(stream, value, deepCopy);
      }

      /// <summary>
      /// This pointer form for DetectAnomalies1ModelId forwards to the writer-based atr.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DetectAnomalies1ModelId value)
      {
         Module1.atr((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DataMatrixDetectionParams value)
      {
         // DataMatrixDetectionParams, DataMatrixCodeParams and DataMatrix are separate types with
         // separate routines, atq, atp and ato, each needing its own overload because C# picks the
         // overload from the argument's static type.
         Module1.atq(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DataMatrixDetectionParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atq(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DataMatrixDetectionParams value)
      {
         Module1.atq((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DataMatrixCodeParams value)
      {
         Module1.atp(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DataMatrixCodeParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atp(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DataMatrixCodeParams value)
      {
         Module1.atp((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DataMatrix value)
      {
         // For DataMatrix, Write(s, m) is the same as Write(s, m, true).
         Module1.ato(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DataMatrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ato(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DataMatrix value)
      {
         Module1.ato((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, DataCode value)
      {
         // DataCode is forwarded to atn on all three paths, with true as the default flag here.
         Module1.atn(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, DataCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atn(stream, value, deepCopy);
      }

      /// <summary>
      /// As with the other pointer overloads, the caller supplies the writer and keeps ownership of
      /// it, because the method neither creates nor releases it.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, DataCode value)
      {
         Module1.atn((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, CoordinateSystem2D value)
      {
         // CoordinateSystem2D is forwarded to atm with deepCopy true.
         Module1.atm(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, CoordinateSystem2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atm(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, CoordinateSystem2D value)
      {
         Module1.atm((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, ConfusionTable value)
      {
         // ConfusionTable maps to atk, and the value is passed through with no transformation
         // before the call.
         Module1.atk(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, ConfusionTable value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atk(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, ConfusionTable value)
      {
         Module1.atk((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, COMModelFull value)
      {
         // COMModelFull and COMModel below are separate types with separate routines, atj and ati.
         Module1.atj(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, COMModelFull value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atj(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, COMModelFull value)
      {
         Module1.atj((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, COMModel value)
      {
         // COMModel with the defaulted flag, which goes to ati.
         Module1.ati(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, COMModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ati(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, COMModel value)
      {
         Module1.ati((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, ColorThresholdParams value)
      {
         // ColorThresholdParams maps to ath.
         Module1.ath(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, ColorThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ath(stream, value, deepCopy);
      }

      /// <summary>
      /// This method has no return value and no error handling of its own, so anything Module1.ath
      /// throws propagates to the caller unchanged.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, ColorThresholdParams value)
      {
         Module1.ath((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, ClassifyObjectModelId value)
      {
         // ClassifyObjectModelId maps to atg.
         Module1.atg(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, ClassifyObjectModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atg(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, ClassifyObjectModelId value)
      {
         Module1.atg((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, ClassifiedRectangle value)
      {
         // ClassifiedRectangle maps to atf.
         Module1.atf(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, ClassifiedRectangle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atf(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, ClassifiedRectangle value)
      {
         Module1.atf((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, ClassConfidence value)
      {
         // ClassConfidence maps to ate.
         Module1.ate(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, ClassConfidence value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ate(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, ClassConfidence value)
      {
         Module1.ate((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, CircleFittingField value)
      {
         // CircleFittingField maps to atd.
         Module1.atd(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, CircleFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atd(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, CircleFittingField value)
      {
         Module1.atd((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Circle3D value)
      {
         // Circle3D, which maps to atc, and Circle2D, which maps to atb, are distinct overloads,
         // and the compile-time type of the argument selects between them.
         Module1.atc(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Circle3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atc(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Circle3D value)
      {
         Module1.atc((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Circle2D value)
      {
         Module1.atb(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Circle2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.atb(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Circle2D value)
      {
         Module1.atb((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, CharacterSample value)
      {
         // CharacterSample maps to ata, and CharacterFeatures below maps to asz.
         Module1.ata(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, CharacterSample value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ata(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, CharacterSample value)
      {
         Module1.ata((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, CharacterFeatures value)
      {
         Module1.asz(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, CharacterFeatures value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asz(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, CharacterFeatures value)
      {
         Module1.asz((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, ByteBuffer value)
      {
         // ByteBuffer maps to asy with the usual default of true.
         Module1.asy(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, ByteBuffer value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asy(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, ByteBuffer value)
      {
         Module1.asy((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Box3D value)
      {
         // Box3D maps to asx, and Box below maps to asw.
         Module1.asx(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Box3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asx(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Box3D value)
      {
         Module1.asx((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Box value)
      {
         Module1.asw(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Box value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asw(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Box value)
      {
         Module1.asw((global::NativeAtl.BinaryWriter*)writer, value);
      }

      /// <summary>
      /// MarshalAs(U1) declares this bool value as a single byte for interop marshaling instead of
      /// the four-byte BOOL default. The deepCopy parameters throughout this file carry the same
      /// attribute.
      /// </summary>
      public static void Write(Stream stream, [MarshalAs(UnmanagedType.U1)] bool value)
      {
         // Write(s, true) resolves here and writes the value true with deepCopy true.
         Module1.asv(stream, value, true);
      }

      /// <summary>
      /// This overload takes two bool parameters with the value first, so Write(s, true, false)
      /// writes true with deepCopy false, and swapping the arguments silently changes the meaning.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, [MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asv(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, [MarshalAs(UnmanagedType.U1)] bool value)
      {
         // The bool is passed to the writer-based asv with no deepCopy argument.
         Module1.asv((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, BlobSplittingParams value)
      {
         // BlobSplittingParams maps to asu.
         Module1.asu(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, BlobSplittingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asu(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, BlobSplittingParams value)
      {
         Module1.asu((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, BarcodeGradingDiagnostic value)
      {
         // BarcodeGradingDiagnostic maps to ast, and BarcodeGrades below maps to ass.
         Module1.ast(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, BarcodeGradingDiagnostic value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ast(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, BarcodeGradingDiagnostic value)
      {
         Module1.ast((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, BarcodeGrades value)
      {
         Module1.ass(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, BarcodeGrades value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.ass(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, BarcodeGrades value)
      {
         Module1.ass((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, ArcFittingField value)
      {
         // ArcFittingField maps to asr.
         Module1.asr(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, ArcFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asr(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, ArcFittingField value)
      {
         Module1.asr((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, Arc2D value)
      {
         // Arc2D maps to asq.
         Module1.asq(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, Arc2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asq(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, Arc2D value)
      {
         Module1.asq((global::NativeAtl.BinaryWriter*)writer, value);
      }

      public static void Write(Stream stream, AnyCameraModel value)
      {
         // AnyCameraModel maps to asp with deepCopy true.
         Module1.asp(stream, value, true);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void Write(Stream stream, AnyCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
      {
         Module1.asp(stream, value, deepCopy);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static unsafe void Write(void* writer, AnyCameraModel value)
      {
         // This is the last pointer overload, and like the rest it performs an unchecked cast
         // before forwarding to the writer-based asp.
         Module1.asp((global::NativeAtl.BinaryWriter*)writer, value);
      }

   }
}
