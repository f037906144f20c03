/* Stand-in for Windows' user32.dll (see the README): Program.Main calls SetProcessDPIAware, and
 * under Mono on Linux there is no window manager setting to change, so it only reports success. */
int SetProcessDPIAware(void)
{
    return 1;
}
