/*
 * Contract for requesting image drawers by a single key or several keys.
 */
using System;

namespace SmartControls.Interfaces
{
    public interface IImageDrawerLoadProvider
    {
        void requestLoadImageDrawers(String[] keys);
        void requestLoadImageDrawers(String key);
    }
}
