/*
 * Serializable wrapper that the Get Game State reply is deserialized into.
 */
using System;

[Serializable]
public class GameStateResponse
{
	public GameState gameState;
}
