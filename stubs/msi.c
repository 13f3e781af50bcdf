/* Stand-in for Windows Installer (msi.dll), which this machine lacks: MsiLocateComponent only.
 * Built to libmsi.so beside CheckDbUpdate.exe, where Mono finds it for DllImport("msi.dll").
 * The registered components are read from the text file named by MSI_COMPONENTS, one
 * "{GUID} key-file-path" a line. Answers as MsiInstallState: 3 Local, 2 Absent (key file
 * missing), -1 Unknown (not registered, or no registry), -3 MoreData (buffer too small). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

int MsiLocateComponent(const char *component, char *path, unsigned *pathSize)
{
	const char *registry = getenv("MSI_COMPONENTS");
	FILE *f = registry ? fopen(registry, "r") : NULL;
	char line[4096];
	int state = -1;

	if (!f)
		return -1;
	while (fgets(line, sizeof line, f)) {
		char *file = strchr(line, ' ');
		size_t len;

		if (!file)
			continue;
		*file++ = 0;
		if (strcasecmp(line, component) != 0)
			continue;
		file[strcspn(file, "\r\n")] = 0;
		len = strlen(file);
		if (!path || !pathSize || *pathSize <= len) {
			state = -3;
		} else {
			strcpy(path, file);
			state = access(file, F_OK) == 0 ? 3 : 2;
		}
		if (pathSize)
			*pathSize = (unsigned)len;
		break;
	}
	fclose(f);
	return state;
}
