/*
 * Numbers the GUI windows that can be active, with undefined as zero.
 */
using System;

[System.Serializable]
public enum eActiveGuiWindow
{
	undefined = 0,
	directConnect = 1,
	serverBrowser = 2,
	startServer = 3,
	options = 4,
	credits = 5,
	errorMessage = 6,
}
