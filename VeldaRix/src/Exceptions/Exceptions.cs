using System;

namespace VeldaRix.Exceptions
{
    /// <summary>
    /// A file or package that is missing, unreadable or not what it should be.
    /// </summary>
    public class FileException : Exception
    {
        public FileException(string message) : base(message) { }
    }

    /// <summary>
    /// A Windows image that can't be handled, such as one that can't be mounted.
    /// </summary>
    public class ImageException : Exception
    {
        public ImageException(string message) : base(message) { }
    }

    /// <summary>
    /// A Windows image that holds no usable image file.
    /// </summary>
    public class InvalidImageException : ImageException
    {
        public InvalidImageException(string message) : base(message) { }
    }

    /// <summary>
    /// A Windows image of a kind or layout this program does not support.
    /// </summary>
    public class UnsupportedImageException : ImageException
    {
        public UnsupportedImageException(string message) : base(message) { }
    }

    /// <summary>
    /// A child process that has returned an error.
    /// </summary>
    public class ProcessException : Exception
    {
        public ProcessException(string message) : base(message) { }
    }
}
