using System;

namespace VideoBoxBase
{
  /// <summary>
  /// This class implements image conversion routines from various Open eVision supported types into display-suitable buffers.
  /// </summary>
  /// <remarks>
  /// Normally it is needed only if one wishes to use the eDDVideoBox class that requires the input to be already in a
  /// DirectX compatible buffer.
  /// </remarks>
  public static unsafe class VideoPreviewConversion
  {
    /// <summary>
    /// The output pixel format for a video preview conversion function call.
    /// </summary>
    public enum PreviewPixelFormat
    {
      /// <summary>
      /// 32-bit RGB color data
      /// </summary>
      X8R8G8B8,
      /// <summary>
      /// 24-bit RGB color data
      /// </summary>
      R8G8B8,
      /// <summary>
      /// 8-bit greyscale
      /// </summary>
      L8
    }

    /// <summary>
    /// Runs the module initialization before any conversion call can reach native code.
    /// </summary>
    static VideoPreviewConversion()
    {
      Module1.ceq();
    }
    
    /// <summary>
    /// This function is used to convert an image to an image that can be displayed on the eDDVideoBox.
    /// </summary>
    /// <remarks>
    /// When calling this function specify a pointer to the start of the preview bitmap in the outputBuffer
    /// parameter and its pitch in the outputPitch parameter.
    /// 
    /// If the input image already has the correct size we recommend using the overload ConvertImageToPreviewBuffer(int, int, int, <see cref="PreviewPixelFormat" />, int, IntPtr, )
    /// since it performs much better as there is no necessity for scaling the input image.
    /// </remarks>
    /// <param name="width">Width of the input image.</param>
    /// <param name="height">Height of the input image.</param>
    /// <param name="channels">Number of channels of the input image.</param>
    /// <param name="type">Open eVision image type of the input image.</param>
    /// <param name="pitch">Pitch of the input image.</param>
    /// <param name="data">Pointer to the input image.</param>
    /// <param name="outputWidth">Desired width of the resulting image.</param>
    /// <param name="outputHeight">Desired height of the resulting image.</param>
    /// <param name="outputFormat">Output pixel format.</param>
    /// <param name="outputPitch">Pitch of the resulting image.</param>
    /// <param name="outputBuffer">Result output buffer, it should be large enough to hold
    /// outputPitch * outputHeight bytes.</param>
    public static void
    ConvertImageToPreviewBuffer(
      int width,
      int height,
      int channels,
      int type,
      int pitch,
      IntPtr data,
      int outputWidth,
      int outputHeight,
      PreviewPixelFormat outputFormat,
      int outputPitch,
      IntPtr outputBuffer)
    {
      // No pointer or size is checked here. The output buffer must hold outputPitch * outputHeight
      // bytes.
      void* pBuf  = outputBuffer.ToPointer();
      void* pData = data.ToPointer();
      
      // Scaling happens when the output size differs from the input size.
      Module1.bwy( width, height, channels, type, pitch, pData, outputWidth, outputHeight, outputFormat, outputPitch, pBuf );
    }

    /// <summary>
    /// This function is used to convert an image to an image that has the same size as specified in the width
    /// and height parameter. This version is intended when the size of the input image is the same as the
    /// size of the output image because it gives slightlty better performance.
    /// 
    /// When calling this function specify a pointer to the start of the preview bitmap in the outputBuffer
    /// parameter and its pitch in the outputPitch parameter.
    /// </summary>
    /// <remarks>
    /// If the input image has a different size than the desired output size please use version of this function
    /// with two additional width and height parameters which define the desired output image size.
    /// </remarks>
    /// <param name="width">Width of the input image.</param>
    /// <param name="height">Height of the input image.</param>
    /// <param name="channels">Number of channels of the input image.</param>
    /// <param name="type">Open eVision image type of the input image.</param>
    /// <param name="pitch">Pitch of the input image.</param>
    /// <param name="data">Pointer to the input image.</param>
    /// <param name="outputFormat">Output pixel format.</param>
    /// <param name="outputPitch">Pitch of the resulting image.</param>
    /// <param name="outputBuffer">Result output buffer, it should be large enough to hold
    /// outputPitch * outputHeight bytes.</param>
    public static void
    ConvertImageToPreviewBuffer(
      int width,
      int height,
      int channels,
      int type,
      int pitch,
      IntPtr data,
      PreviewPixelFormat outputFormat,
      int outputPitch,
      IntPtr outputBuffer)
    {
      // For this overload the output buffer must hold outputPitch * height bytes.
      void* pBuf  = outputBuffer.ToPointer();
      void* pData = data.ToPointer();

      // The input size is passed as the output size, so the native routine sees that no scaling is
      // needed.
      Module1.bwy( width, height, channels, type, pitch, pData, width, height, outputFormat, outputPitch, pBuf );
    }
  }
}
