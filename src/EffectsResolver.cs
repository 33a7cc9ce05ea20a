/*
 * Applies a source tile's effect to each chosen target, together with the game state. Both entry
 * points share that path.
 */
using System.Collections.Generic;

public class EffectsResolver : TargetsResolver
{
    public static void ResolveOnEnteredBoardEffect(RuntimeTile entered, List<RuntimeTile> targets, GameState state)
    {
        ResolveEffect(entered, targets, state);
    }

    public static void ResolveOnActivatedTileEffect(RuntimeTile activated, List<RuntimeTile> targets, GameState state)
    {
        ResolveEffect(activated, targets, state);
    }

    private static void ResolveEffect(RuntimeTile tile, List<RuntimeTile> tiles, GameState state)
    {
    	var effect = tile.TileModel.Effect;
        for(var i = 0; i < tiles.Count; ++i)
        {
            if (effect is ClassEffectModel)
            {
                // This is set inside the loop, so a class effect with no targets leaves its tile
                // unactivated.
                tile.IsActivated = true;
            }
            effect.Resolve(tiles[i], state);
        }
    }
}
