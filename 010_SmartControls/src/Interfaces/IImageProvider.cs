/*
 * Contract for looking up images by key, with a transparent color.
 */
using System;
using System.Drawing;

namespace SmartControls.Interfaces
{
    public interface IImageProvider
    {
        Image ImageByKey(String key);

        Image ImageByKey(Object key);

        Color TransparentColor { get; }
    }
}
