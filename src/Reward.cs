/*
 * Bit flags with one bit per reward, so combining Heart1 | Gold1 gives 33.
 */
using System;

[Flags]
public enum Reward
{
	None = 0,
	Heart1 = 1,
	Multicolor1 = 2,
	FiveMoves1 = 4,
	Heart2 = 8,
	PaperKite1 = 16,
	Gold1 = 32,
	HeartRefill1 = 64,
	Heart3 = 128,
	PaperKite2 = 256,
	Multicolor2 = 512,
	FiveMoves2 = 1024,
	Gold2 = 2048,
	PaperKite3 = 4096,
	HeartRefill2 = 8192
}
