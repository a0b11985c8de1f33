/*
 * Static helpers draw random numbers from one shared generator, swapping reversed bounds first.
 * The int form includes both ends.
 */
using System;

[System.Serializable]
public class RandomInt : UnityEngine.MonoBehaviour {
	
static private Random rnd = new Random();

static public void Init() {
if ((rnd == null)) rnd = new Random();
}

static public int Range(int start, int end) {
int temp = default(int);
if (start > end) {
temp = start;
start = end;
end = temp;
}
float randomValue = (float)rnd.NextDouble();
// Range(1, 3) with randomValue 0.5 gives 1 + Floor(3 × 0.5) = 2.
return checked((int)(start + UnityEngine.Mathf.Floor((end - start + 1) * randomValue)));
}

static public float Range(float start, float end) {
float temp = default(float);
if (start > end) {
temp = start;
start = end;
end = temp;
}
float randomValue = (float)rnd.NextDouble();
return start + (end - start) * randomValue;
}

public void Main() {
}
}
