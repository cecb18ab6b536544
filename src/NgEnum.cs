/*
 * Shared enums for axes, transform parts and prefab kinds, plus texture sizes as text and as
 * numbers.
 */
using UnityEngine;

public class NgEnum
{
	public enum AXIS			{ X, Y, Z };
	
	public enum TRANSFORM		{ POSITION, ROTATION, SCALE };
	
	public enum PREFAB_TYPE		{ All, ParticleSystem, LegacyParticle, NcSpriteFactory};
	
	public static string[] m_TextureSizeStrings  = { "32", "64", "128", "256", "512", "1024", "2048", "4096" };
	
	/// <summary>
	/// Matches m_TextureSizeStrings entry by entry, so one index gives the same size in both
	/// arrays.
	/// </summary>
	public static int[]    m_TextureSizeIntters  = {  32,  64,  128,  256,  512,  1024,  2048,  4096  };
}
