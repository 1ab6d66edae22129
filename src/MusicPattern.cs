/*
 * Plays layered music by starting groups of audio sources every 32 real-time seconds, following a
 * fixed list of patterns whose entries are indexes into audioSources. A coroutine started in Start
 * walks the patterns from startCycleNo and wraps back to it after the last one. Before each new
 * pattern, it stops any playing source that the pattern does not include. Other scripts can fade
 * the layers through the public volume methods, which pause running tweens first.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MusicPattern : MonoBehaviour
{
	public int cycleNo;

	public AudioSource[] audioSources;

	public int startCycleNo = 1;

	public int secondCycleNo = 9;

	private List<int[]> patternCycles;

	private int[] cycle1;

	private int[] cycle2;

	private int[] cycle3;

	private int[] cycle4;

	private int[] cycle5;

	private int[] cycle6;

	private int[] cycle7;

	private int[] cycle8;

	private int[] cycle9;

	private int[] cycle10;

	private int[] cycle11;

	private int[] cycle12;

	private int[] cycle13;

	private int[] cycle14;

	private int[] cycle15;

	private int[] cycle16;

	private int[] cycle17;

	private int[] cycle18;

	private IEnumerator musicCyclesIEnum;

	private void Start()
	{
		// This overrides any Inspector value, so the loop begins at the first pattern.
		startCycleNo = 1;

		patternCycles = new List<int[]>();

		cycle1 = new int[2]
		{
			2,
			5
		};
		patternCycles.Add(cycle1);
		cycle2 = new int[4]
		{
			2,
			5,
			3,
			4
		};
		patternCycles.Add(cycle2);
		cycle3 = new int[4]
		{
			2,
			0,
			3,
			4
		};
		patternCycles.Add(cycle3);
		cycle4 = new int[4]
		{
			2,
			6,
			3,
			5
		};
		patternCycles.Add(cycle4);
		cycle5 = new int[3]
		{
			2,
			5,
			1
		};
		patternCycles.Add(cycle5);
		cycle6 = new int[3]
		{
			2,
			3,
			4
		};
		patternCycles.Add(cycle6);
		cycle7 = new int[4]
		{
			2,
			3,
			4,
			0
		};
		patternCycles.Add(cycle7);

		musicCyclesIEnum = GoMusic();

		StartCoroutine(musicCyclesIEnum);
	}

	private IEnumerator GoMusic()
	{
		cycleNo = startCycleNo;
		while (true)
		{
			// cycleNo is 1-based, hence the minus one. Every entry must be a valid index into
			// audioSources.
			int[] array = patternCycles[cycleNo - 1];
			for (int i = 0; i < array.Length; i++)
			{
				audioSources[array[i]].Play();
			}
			// A real-time wait keeps each pattern 32 seconds long even when Time.timeScale
			// changes.
			yield return new WaitForSecondsRealtime(32f);
			cycleNo++;
			// With the seven patterns, cycle 7 is followed by cycle startCycleNo, which is 1.
			if (cycleNo > patternCycles.Count)
			{
				cycleNo = startCycleNo;
			}
			int[] array2 = patternCycles[cycleNo - 1];
			for (int j = 0; j < audioSources.Length; j++)
			{
				// Sources that the next pattern also uses are not stopped here. The next pass
				// calls Play on them again, which restarts them from the beginning.
				if (audioSources[j].isPlaying)
				{
					bool flag = false;
					for (int k = 0; k < array2.Length; k++)
					{
						if (array2[k] == j)
						{
							flag = true;
						}
					}
					if (!flag)
					{
						audioSources[j].Stop();
					}
				}
			}
		}
	}

	public void FadeInactive()
	{
		for (int i = 0; i < audioSources.Length; i++)
		{
			// Sources 2 and 3 are left as they are while every other source fades to silence over
			// 30 seconds.
			if (i != 2 && i != 3)
			{
				audioSources[i].DOPause();
				audioSources[i].DOFade(0f, 30f);
			}
		}
	}

	public void VolumeDown()
	{
		for (int i = 0; i < audioSources.Length; i++)
		{
			audioSources[i].DOPause();
			audioSources[i].DOFade(0f, 1f);
		}
	}

	public void VolumeUp()
	{
		for (int i = 0; i < audioSources.Length; i++)
		{
			audioSources[i].DOPause();
			audioSources[i].DOFade(1f, 1f);
		}
	}

	/// <summary>
	/// Start creates the coroutine only once, so re-enabling the object does not restart the music.
	/// </summary>
	private void OnDisable()
	{
		if (musicCyclesIEnum != null)
		{
			StopCoroutine(musicCyclesIEnum);
		}
	}
}
