/*
 * Lists six wave forms: sinus, triangle, square, sawtooth, inverseSawtooth and noise.
 */
using System;

[System.Serializable]
public enum WaveForm
{
	sinus,
	triangle,
	square,
	sawtooth,
	inverseSawtooth,
	noise,
}
