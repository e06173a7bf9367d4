/*
 * Serializable wallet from the game state, holding the gold count.
 */
using System;

[Serializable]
public class Wallet
{
	public int gold;
}
