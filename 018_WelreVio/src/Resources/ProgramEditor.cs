// Placeholders for the program editor's images (blank 16x16 bitmaps made in code); the art is
// not part of the sources.
using System.Drawing;

namespace WelreVio.Resources
{
    /// <summary>
    /// Hands out 16 by 16 pixel Bitmap objects through read-only static properties of an internal
    /// class, one per image the program editor asks for by name. Every property is an
    /// expression-bodied getter that calls Blank, so no image is cached or shared and each read
    /// builds and returns a fresh bitmap. The class holds no state, so the properties can be read
    /// in any order by any caller in the assembly.
    /// </summary>
    internal class ProgramEditor
    {
        /// <summary>
        /// Builds a new bitmap on each call with the two-integer Bitmap constructor, which GDI+
        /// creates in 32 bits per pixel ARGB format. The method is private by default, so only the
        /// properties below reach it, and it is the single place where every image's size and
        /// format are set.
        /// </summary>
        static Bitmap Blank() => new Bitmap(16, 16);

        /// <summary>
        /// Being a computed getter rather than a stored field, this runs Blank on every access.
        /// Reading _checked twice gives two distinct Bitmap objects, so comparing them by reference
        /// yields false. Each one is a separate GDI+ resource that the caller holds and should
        /// dispose of when done.
        /// </summary>
        internal static Bitmap _checked => Blank();
        internal static Bitmap arrow_filter => Blank();
        internal static Bitmap disabled_filter_instance => Blank();
        internal static Bitmap down => Blank();
        internal static Bitmap error_16px => Blank();
        internal static Bitmap expand_structure => Blank();
        internal static Bitmap filter_not_in_lite => Blank();
        internal static Bitmap fork => Blank();
        internal static Bitmap formulaFX => Blank();
        internal static Bitmap formulaRemove => Blank();
        internal static Bitmap globalparameter => Blank();
        internal static Bitmap info_16px => Blank();
        internal static Bitmap issues => Blank();
        internal static Bitmap intellisense_const => Blank();
        internal static Bitmap intellisense_constructor => Blank();
        internal static Bitmap intellisense_enum => Blank();
        internal static Bitmap intellisense_function => Blank();
        internal static Bitmap intellisense_member => Blank();
        internal static Bitmap intellisense_operator => Blank();
        internal static Bitmap intellisense_snippet => Blank();
        internal static Bitmap label => Blank();
        internal static Bitmap loop_generator_filter => Blank();
        internal static Bitmap loop_io_function => Blank();
        internal static Bitmap loop_io_generator_filter => Blank();
        /// <summary>
        /// From here through macro_variant_locked_48px, every property returns the same 16 by 16
        /// bitmap as the rest, whatever suffix its name carries. Code that sizes a control from the
        /// returned bitmap's Width and Height gets 16 in both.
        /// </summary>
        internal static Bitmap macro_background_task_16px => Blank();
        internal static Bitmap macro_background_task_24px => Blank();
        internal static Bitmap macro_background_task_32px => Blank();
        internal static Bitmap macro_background_task_48px => Blank();
        internal static Bitmap macro_background_task_locked_16px => Blank();
        internal static Bitmap macro_background_task_locked_24px => Blank();
        internal static Bitmap macro_background_task_locked_32px => Blank();
        internal static Bitmap macro_background_task_locked_48px => Blank();
        internal static Bitmap macro_step_16px => Blank();
        internal static Bitmap macro_step_24px => Blank();
        internal static Bitmap macro_step_32px => Blank();
        internal static Bitmap macro_step_48px => Blank();
        internal static Bitmap macro_step_locked_16px => Blank();
        internal static Bitmap macro_step_locked_24px => Blank();
        internal static Bitmap macro_step_locked_32px => Blank();
        internal static Bitmap macro_step_locked_48px => Blank();
        internal static Bitmap macro_task_16px => Blank();
        internal static Bitmap macro_task_24px => Blank();
        internal static Bitmap macro_task_32px => Blank();
        internal static Bitmap macro_task_48px => Blank();
        internal static Bitmap macro_task_locked_16px => Blank();
        internal static Bitmap macro_task_locked_24px => Blank();
        internal static Bitmap macro_task_locked_32px => Blank();
        internal static Bitmap macro_task_locked_48px => Blank();
        internal static Bitmap macro_variant_16px => Blank();
        internal static Bitmap macro_variant_24px => Blank();
        internal static Bitmap macro_variant_32px => Blank();
        internal static Bitmap macro_variant_48px => Blank();
        internal static Bitmap macro_variant_locked_16px => Blank();
        internal static Bitmap macro_variant_locked_24px => Blank();
        internal static Bitmap macro_variant_locked_32px => Blank();
        internal static Bitmap macro_variant_locked_48px => Blank();
        internal static Bitmap macrofilter_inputs_16px => Blank();
        internal static Bitmap macrofilter_inputs_24px => Blank();
        internal static Bitmap macrofilter_inputs_32px => Blank();
        internal static Bitmap macrofilter_inputs_48px => Blank();
        internal static Bitmap macrofilter_outputs_16px => Blank();
        internal static Bitmap macrofilter_outputs_24px => Blank();
        internal static Bitmap macrofilter_outputs_32px => Blank();
        internal static Bitmap macrofilter_outputs_48px => Blank();
        internal static Bitmap member_output => Blank();
        internal static Bitmap migrate => Blank();
        internal static Bitmap mode_diagnostics_16px => Blank();
        internal static Bitmap next_registers_16px => Blank();
        internal static Bitmap next_registers_24px => Blank();
        internal static Bitmap next_registers_32px => Blank();
        internal static Bitmap next_registers_48px => Blank();
        internal static Bitmap port_16px => Blank();
        internal static Bitmap port_24px => Blank();
        internal static Bitmap port_diag => Blank();
        internal static Bitmap port_in => Blank();
        internal static Bitmap port_out => Blank();
        internal static Bitmap prev_registers_16px => Blank();
        internal static Bitmap prev_registers_24px => Blank();
        internal static Bitmap prev_registers_32px => Blank();
        internal static Bitmap prev_registers_48px => Blank();
        internal static Bitmap question_16px => Blank();
        internal static Bitmap run_until_here => Blank();
        internal static Bitmap unexpand_structure => Blank();
        internal static Bitmap unknown_filter => Blank();
        internal static Bitmap up => Blank();
        /// <summary>
        /// The six variant_controller members return equal but separate bitmaps. A control that
        /// swaps among them on each state change allocates a new image for every swap unless it
        /// keeps the first one it reads.
        /// </summary>
        internal static Bitmap variant_controller_left => Blank();
        internal static Bitmap variant_controller_left_disabled => Blank();
        internal static Bitmap variant_controller_left_hot => Blank();
        internal static Bitmap variant_controller_right => Blank();
        internal static Bitmap variant_controller_right_disabled => Blank();
        internal static Bitmap variant_controller_right_hot => Blank();
        internal static Bitmap visible => Blank();
        internal static Bitmap warning_16px => Blank();
        /// <summary>
        /// A new image name follows the same one-line pattern as this last entry. Because Blank is
        /// the only place bitmaps are made, changing its size or format changes every member at
        /// once.
        /// </summary>
        internal static Bitmap warning_ticked_16px => Blank();
    }
}
