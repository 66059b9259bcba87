/* Stand-in for the native iOS functions that InteropCall binds with DllImport("__Internal"):
   there is no iOS here, so each one prints its name and argument. */
#include <stdio.h>

static void say(const char *name, const char *arg)
{
	printf("native %s(%s)\n", name, arg ? arg : "");
	fflush(stdout);
}

void _SavePhoto(const char *readAddr) { say("_SavePhoto", readAddr); }
void PresentShareView(void) { say("PresentShareView", NULL); }
void PlayPicSoundWithName(const char *picName) { say("PlayPicSoundWithName", picName); }
void StopPicSoundWithName(const char *picNameStop) { say("StopPicSoundWithName", picNameStop); }
void BeginRecord(void) { say("BeginRecord", NULL); }
void StopRecore(void) { say("StopRecore", NULL); }
void TransformCafToMp3WithName(const char *picName) { say("TransformCafToMp3WithName", picName); }
void CallMe(void) { say("CallMe", NULL); }
