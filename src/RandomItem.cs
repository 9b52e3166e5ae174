/*
 * Draws random items, either uniformly or weighted by each item's chance. In no-repeat mode each
 * drawn item is removed, and the pool refills from buffer once it empties. Because this is a
 * struct, a copy shares the lists but gets its own total, so the copies drift apart as items are
 * drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public struct RandomItem<T>
{
    List<T> objs;
    List<T> buffer;
    List<float> probs;
    List<float> probBuffer;

    public float total;
    bool canRepeat;

    public RandomItem(bool canRepeat, bool useChance, T[] items = null)
    {
        this.canRepeat = canRepeat;
        // When useChance is set, the passed items are ignored because they have no weights, and
        // they must be added through AddItem instead.
        this.objs = items == null || useChance ? new List<T>() : new List<T>(items);
		this.buffer = canRepeat ? null : new List<T>(objs);
		this.probs = useChance ? new List<float>() : null;
		this.probBuffer = canRepeat || !useChance ? null : new List<float>();
        this.total = 0.0f;
    }

	public RandomItem(bool canRepeat, bool useChance, List<T> items)
	{
		this.canRepeat = canRepeat;
		this.objs = useChance ? new List<T>() : new List<T>(items);
		this.buffer = canRepeat ? null : new List<T>(objs);
		this.probs = useChance ? new List<float>() : null;
		this.probBuffer = canRepeat || !useChance ? null : new List<float>();
		this.total = 0.0f;
	}

    public void AddItem(T item, float chance = 0.0f)
    {
        if(probs == null)
        {
            objs.Add(item);
			if (!canRepeat)
			{
				buffer.Add(item);
			}
        }
        else if (chance > 0)
        {
            objs.Add(item);
            probs.Add(chance);
            total += chance;
			if (!canRepeat)
			{
				buffer.Add(item);
				probBuffer.Add(chance);
			}
        }
    }

    public T GetItem()
    {
		//如果不能重复且没有可以随机取的对象时重置
		if (!canRepeat && objs.Count == 0)
		{
			objs.AddRange(buffer);
			if (probs != null)
			{
				probs.AddRange(probBuffer);
				// The total is rebuilt from probBuffer rather than reset to the old value, so it
				// matches the refilled list.
				total = 0.0f;
				foreach (float p in probBuffer)
				{
					total += p;
				}
			}
		}

		T result;
		
        if (probs != null)
        {
            // Worked example: with probs [1, 3], total 4 and Random.value 0.5, box is 2; 2 is not
            // less than 1, so box becomes 1, and 1 is less than 3, so the second item is picked.
            float box = total*Random.value;
            for (int i = 0; i < probs.Count; i++)
            {
                 result = objs[i];
                if (box < probs[i])
                {
					if (!canRepeat)
					{
						total -= probs[i];
						objs.RemoveAt(i);
						probs.RemoveAt(i);
					}
                    return result;
                }
                box -= probs[i];
            }

            // When no weighted item has been added, the loop does not run and default(T) is
            // returned.
            return default(T);
        }
        else
        {
			// Random.Range excludes its int maximum, so index falls in 0..Count-1, and objs must
			// not be empty here.
			int index = Random.Range(0, objs.Count);
			result = objs[index];
			if(!canRepeat)
			{
				objs.RemoveAt(index);
			}
            return result;
        }
    }

	public bool IsEmpty()
	{
		return objs.Count == 0;
	}
}
