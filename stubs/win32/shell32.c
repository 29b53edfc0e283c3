/* Stand-in for shell32.dll on this host, built into bin/ as libshell32.so (the name Mono loads for
 * shell32.dll). SHChangeNotify tells the Windows shell that file associations changed; there is no
 * such shell here, so it returns. */
void SHChangeNotify(unsigned int eventId, unsigned int flags, const void *item1, const void *item2)
{
    (void)eventId;
    (void)flags;
    (void)item1;
    (void)item2;
}
