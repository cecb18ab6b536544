/*
 * Static helpers that treat an Animation's states as an ordered list. One puts a new clip at a
 * given position and keeps the other clips in order; the other finds a state by its position.
 */
using UnityEngine;
using System.Linq;

// Animation Helper Class


public class NgAnimation
{
	public static AnimationClip SetAnimation(
	Animation tarAnimation, int tarIndex, AnimationClip srcClip)
	{
		int	i	= 0;
		// Holds only the clips after tarIndex. For example, 5 clips and tarIndex 1 give 3 slots,
		// and states 2 to 4 go into slots 0 to 2.
		AnimationClip []arrClip = new AnimationClip[ tarAnimation.GetClipCount() - tarIndex - 1];
		
		// Walks a copy, since each removal shifts the states that follow.
		foreach( AnimationState tarClip in tarAnimation.Cast<AnimationState>().ToArray() )
		{
			if(tarIndex == i)
				tarAnimation.RemoveClip(tarClip.clip);
			if(tarIndex < i)
			{
				arrClip[i-tarIndex-1] = tarClip.clip;
				tarAnimation.RemoveClip(tarClip.clip);
			}				
			i++;
		}
		
		// Adding srcClip before the saved clips puts it back at tarIndex.
		tarAnimation.AddClip(srcClip, srcClip.name);
		for(int j=0; j<arrClip.Length; j++)
			tarAnimation.AddClip(arrClip[j], arrClip[j].name);
			
		return srcClip;
	}
	public static AnimationState GetAnimationByIndex(   Animation anim,int nIndex )
	{
		int nCount = 0;

		foreach (AnimationState state in anim) 
		{
			if(nCount == nIndex)
				return state;
			
			nCount++;
		}
		
		
		// Reached when nIndex is negative or not below the number of states.
		return null;;
	}

}
