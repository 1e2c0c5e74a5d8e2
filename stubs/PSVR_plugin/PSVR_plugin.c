// Stand-in for the native PSVR audio plug-in "PSVR_plugin" (Sony PS4 PSVR samples framework): no headset;
// it keeps the samples handed over and reports each submission back to the registered handler.
//
// Entry points as Sony.PS4.PSVR.Main binds them (default calling convention, strings as ANSI char*):
//   void RegisterEventHandler(int (*handler)(int PSVRevent, const char *input));
//   void InitialisePSVR(const char *VRCpath, const char *GNDpath);
//   void BeginPSVRProcessing(const float *data, int size);
//   void UpdatePSVR(void);
//   void TerminatePSVR(void);
// On UpdatePSVR each submission made since the last update is processed: the handler is called with
// PSVR_EVENT_PROCESSED and the text "samples=<count> peak=<largest absolute sample>".

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/// The event the handler receives for a processed submission.
#define PSVR_EVENT_PROCESSED 1

typedef int (*EventHandler)(int PSVRevent, const char *input);

/// One block of samples handed over by BeginPSVRProcessing.
typedef struct Submission
{
	float *samples;
	int count;
	struct Submission *next;
} Submission;

static EventHandler handler;
static int initialised;
static Submission *first;
static Submission *last;

/// Frees every submission not yet processed.
static void ClearSubmissions(void)
{
	while (first != NULL)
	{
		Submission *next = first->next;
		free(first->samples);
		free(first);
		first = next;
	}
	last = NULL;
}

/// Keeps the handler that UpdatePSVR calls back.
void RegisterEventHandler(EventHandler callback)
{
	handler = callback;
}

/// Starts the plug-in (the paths of the VR effect data are not needed here).
void InitialisePSVR(const char *VRCpath, const char *GNDpath)
{
	(void)VRCpath;
	(void)GNDpath;
	initialised = 1;
}

/// Ends the plug-in: drops the pending submissions and the handler.
void TerminatePSVR(void)
{
	ClearSubmissions();
	handler = NULL;
	initialised = 0;
}

/// Copies the samples into a new submission (ignored while the plug-in is not initialised).
void BeginPSVRProcessing(const float *data, int size)
{
	if (!initialised || size < 0)
	{
		return;
	}
	Submission *submission = calloc(1, sizeof(Submission));
	submission->samples = malloc(sizeof(float) * (size_t)(size > 0 ? size : 1));
	if (size > 0)
	{
		memcpy(submission->samples, data, sizeof(float) * (size_t)size);
	}
	submission->count = size;
	if (last != NULL)
	{
		last->next = submission;
	}
	else
	{
		first = submission;
	}
	last = submission;
}

/// Processes the pending submissions, calling the handler back once for each.
void UpdatePSVR(void)
{
	while (initialised && first != NULL)
	{
		Submission *submission = first;
		first = submission->next;
		if (first == NULL)
		{
			last = NULL;
		}
		float peak = 0.0f;
		for (int i = 0; i < submission->count; i++)
		{
			float value = submission->samples[i] < 0.0f ? -submission->samples[i] : submission->samples[i];
			if (value > peak)
			{
				peak = value;
			}
		}
		char input[64];
		snprintf(input, sizeof(input), "samples=%d peak=%.3f", submission->count, peak);
		free(submission->samples);
		free(submission);
		if (handler != NULL)
		{
			handler(PSVR_EVENT_PROCESSED, input);
		}
	}
}
