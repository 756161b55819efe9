/*
 * Stand-in for the Windows print spooler (winspool.drv), which cannot be had on Linux.
 * Built as libwinspool.Drv.so beside the assemblies that run here, so that Mono binds
 * RawPrinterHelper's DllImport("winspool.Drv") to it. Each document's bytes are appended to a
 * file named after the printer, in the folder that the environment variable WINSPOOL_SPOOL_DIR
 * names; without that folder no printer opens.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { char *pDocName; char *pOutputFile; char *pDataType; } DOCINFOA;
typedef struct { char path[4096]; FILE *file; } Printer;

int OpenPrinterA(const char *name, void **handle, int defaults)
{
    const char *dir = getenv("WINSPOOL_SPOOL_DIR");
    if (dir == NULL || name == NULL || *name == '\0')
        return 0;
    Printer *printer = calloc(1, sizeof *printer);
    snprintf(printer->path, sizeof printer->path, "%s/%s", dir, name);
    for (char *c = printer->path + strlen(dir) + 1; *c; c++)
        if (*c == '/' || *c == '\\')
            *c = '_';
    *handle = printer;
    return 1;
}

int StartDocPrinterA(Printer *printer, int level, DOCINFOA *info)
{
    printer->file = fopen(printer->path, "ab");
    return printer->file != NULL;
}

int StartPagePrinter(Printer *printer) { return printer->file != NULL; }

int WritePrinter(Printer *printer, const void *bytes, int count, int *written)
{
    *written = (int)fwrite(bytes, 1, (size_t)count, printer->file);
    return *written == count;
}

int EndPagePrinter(Printer *printer) { return 1; }

int EndDocPrinter(Printer *printer)
{
    int closed = printer->file != NULL && fclose(printer->file) == 0;
    printer->file = NULL;
    return closed;
}

int ClosePrinter(Printer *printer)
{
    free(printer);
    return 1;
}
