/* Stand-in for coredll.dll, Windows CE's system library, which this machine lacks: only the four
 * calls the program imports. Mono's windows are not this library's, so there is no window to
 * capture, copy from or bring to the front; GetCapture's 0 makes Copy take the code's own "no
 * handle" path. */
#include <stdint.h>

void keybd_event(uint8_t Vk, uint8_t Scan, uint32_t Flags, uint32_t ExtraInfo) {}

int32_t SetForegroundWindow(void *hWnd) { return 1; }

void *GetCapture(void) { return 0; }

intptr_t SendMessage(void *hWnd, int32_t Msg, int32_t WParam, int32_t LParam) { return 0; }
