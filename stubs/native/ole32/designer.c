/* Stand-in for ole32.dll's OleSetClipboard as the designer plug-in (023) calls it: with NULL it
   empties the OLE clipboard, which Mono's clipboard does not hold; success. */
int OleSetClipboard(void *data_object) { (void)data_object; return 0; }
