/*
 * Icon cache with explicit start, stop and clear operations that signals updates through
 * IconsUpdated.
 */
namespace Client.Common.Cache.WebPagePlugins
{
  using System;

  public interface IIconCacheService
  {
    event EventHandler IconsUpdated;

    void Clear();

    void Start();

    void Stop();
  }
}
