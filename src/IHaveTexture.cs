/*
 * An owner of UITextures that LocalTextureLoader fills; it is told once a requested texture has
 * been put on them.
 */
using System.Collections.Generic;

public interface IHaveTexture
{
    void LocalTextureLoaded(List<UITexture> victims);
}
