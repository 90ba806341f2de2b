/* Stand-in for CoreDll.dll, the Windows CE system library (not here): the two calls the library
   makes. There is no speaker or list-view window to reach, so both do nothing and return 0. */
int MessageBeep(int type) { (void)type; return 0; }

int SendMessageW(int hWnd, unsigned int msg, int wParam, void *lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}
