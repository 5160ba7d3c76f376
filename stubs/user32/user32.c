/* SHELL: filled by its issue. */
int FindWindow(void *className, const char *windowName) { return 0; }
int SetForegroundWindow(int window) { return 0; }
int IsIconic(int window) { return 0; }
int ShowWindow(int window, int command) { return 0; }
