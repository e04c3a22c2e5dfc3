/*
 * Declares how whole atlases and single sprites are marked persistent, unmarked and queried, each
 * either by atlas object or by atlas name, and for one sprite or a list of sprites.
 */
namespace BelmeZa
{
    using System.Collections.Generic;

    /// <summary>
    /// Handle AtlasMakerCache persistency of atlases and sprites
    /// </summary>
    public interface ICachePersistencyController
    {
        void SetPersistent(IAtlasIgloo aAtlas);
        void SetPersistent(string aAtlasName);
        void SetPersistent(IAtlasIgloo aAtlas, string aSpriteName);
        void SetPersistent(string aAtlasName, string aSpriteName);
        void SetPersistent(IAtlasIgloo aAtlas, IList<string> aSpriteNames);
        void SetPersistent(string aAtlasName, IList<string> aSpriteNames);
        void RemovePersistency(IAtlasIgloo aAtlas);
        void RemovePersistency(string aAtlasName);
        void RemovePersistency(IAtlasIgloo aAtlas, string aSpriteName);
        void RemovePersistency(string aAtlasName, string aSpriteName);
        void RemovePersistency(IAtlasIgloo aAtlas, IList<string> aSpriteNames);
        void RemovePersistency(string aAtlasName, IList<string> aSpriteNames);
        bool IsPersistent(IAtlasIgloo aAtlas);
        bool IsPersistent(string aAtlasName);
        bool IsPersistent(IAtlasIgloo aAtlas, string aSpriteName);
        /// <summary>
        /// SpriteRendererCacheSpriteHandle calls this with its texture name and its sprite data
        /// name, and a true result stops it from destroying its sprite when usages drop.
        /// </summary>
        bool IsPersistent(string aAtlasName, string aSpriteName);
    }
}
