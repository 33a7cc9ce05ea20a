using System.Collections.Generic;

/// <summary>
/// The computer's move: every legal play or activation is weighed by the effects' own impact
/// estimates and the best one is taken, or a random one when the behaviour is Randomly.
/// </summary>
public class AINormal
{
    public AIActionOutput TakeAnAction(AIActionInput input)
    {
        GameState state = input.CurrentState;
        PlayerState player = state.CurrentPlayer;
        PlayerState opponent = state.CurrentOpponent;
        List<AIActionOutput> actions = new List<AIActionOutput>();
        List<float> impacts = new List<float>();

        // Normal weighs only the first two pool buttons.
        int buttons = state.AiBehaviour == AIBehaviours.Normal ? 2 : 3;
        for (int i = 0; i < buttons; i++)
        {
            TileModel model = input.ButtonsTileModels[i];
            if (model == null)
                continue;

            foreach (RuntimeTile cell in state.BoardState.Board)
            {
                if (!cell.IsEmpty || !cell.IsOnTheBoard)
                    continue;

                // The cell's power is scored when the tile is played, then the enter effect resolves.
                float impact = cell.Power;
                if (model.Effect != null && model.Effect.Trigger == EffectTriggerType.OnEntersTheBoard)
                {
                    RuntimeTile played = cell.GetCopy();
                    played.TileModel = model;
                    impact += model.Effect.CalcImpactWhenActivateEffect(played, player, opponent, state.PoolTileState, state.BoardState, false);
                }

                actions.Add(new AIActionOutput { AIActionTakenType = (AIActionTaken)i, BoardPosition = cell.BoardPosition });
                impacts.Add(impact);
            }
        }

        foreach (RuntimeTile tile in player.PlayerBoard)
        {
            EffectModel effect = tile.TileModel.Effect;
            if (tile.IsActivated || effect == null || effect.Trigger != EffectTriggerType.OnActivatesTheTile)
                continue;

            actions.Add(new AIActionOutput { AIActionTakenType = AIActionTaken.ActivateTile, BoardPosition = tile.BoardPosition });
            impacts.Add(effect.CalcImpactWhenActivateEffect(tile, player, opponent, state.PoolTileState, state.BoardState, false));
        }

        // With nothing to do the position stays null, which stops the turn.
        if (actions.Count == 0)
            return new AIActionOutput { AIActionTakenType = AIActionTaken.SelectFirstButton, BoardPosition = null };

        if (state.AiBehaviour == AIBehaviours.Randomly)
            return actions[UnityEngine.Random.Range(0, actions.Count)];

        int best = 0;
        for (int i = 1; i < actions.Count; i++)
        {
            if (impacts[i] > impacts[best])
                best = i;
        }
        return actions[best];
    }
}
