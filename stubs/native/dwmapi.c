/* Stand-in for dwmapi (Windows desktop composition is not here): composition is off. Both answer
 * 0, which is S_OK and, for DwmIsCompositionEnabled, FALSE: Mono ignores PreserveSig = false on
 * a DllImport and reads the HRESULT as the result itself, so no pointer is passed. */
int DwmIsCompositionEnabled(void)
{
    return 0;
}

int DwmExtendFrameIntoClientArea(void *hwnd, void *margins)
{
    return 0;
}
