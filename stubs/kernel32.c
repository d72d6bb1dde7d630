/*
 * Stand-in for Windows's kernel32, for Mono's DllImport("kernel32") on Linux: only the four
 * functions that IniUtility and StringUtility.FolderString call, doing their real work.
 * Strings are UTF-8, as Mono marshals them here.
 * Build: gcc -shared -fPIC -o libkernel32.so kernel32.c
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Cuts the spaces at both ends of s in place and returns its new start. */
static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
    {
        s++;
    }
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
    {
        *--end = '\0';
    }
    return s;
}

/* The name of a "[name]" line, or NULL for any other line. */
static char *section_of(char *line)
{
    char *close;
    if (*line != '[' || (close = strchr(line, ']')) == NULL)
    {
        return NULL;
    }
    *close = '\0';
    return trim(line + 1);
}

/* The key of a "key=value" line, with its value in *value, or NULL for a line without '='. */
static char *key_of(char *line, char **value)
{
    char *equals = strchr(line, '=');
    if (equals == NULL)
    {
        return NULL;
    }
    *equals = '\0';
    *value = trim(equals + 1);
    return trim(line);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *path)
{
    FILE *file = fopen(path, "r");
    char *line = NULL, *found = NULL, *name, *value, *text;
    size_t capacity = 0;
    int in_section = 0, count;
    if (file != NULL)
    {
        while (found == NULL && getline(&line, &capacity, file) != -1)
        {
            text = trim(line);
            if ((name = section_of(text)) != NULL)
            {
                in_section = strcasecmp(name, section) == 0;
            }
            else if (in_section && (name = key_of(text, &value)) != NULL && strcasecmp(name, key) == 0)
            {
                found = value;
            }
        }
        fclose(file);
    }
    if (found == NULL)
    {
        found = def == NULL ? "" : (char *)def;
    }
    count = 0;
    if (size > 0)
    {
        count = (int)strlen(found) < size - 1 ? (int)strlen(found) : size - 1;
        memcpy(buffer, found, count);
        buffer[count] = '\0';
    }
    free(line);
    return count;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    FILE *file = fopen(path, "r");
    char **lines = NULL, *line = NULL, *copy, *text, *name, *old;
    size_t capacity = 0, count = 0, i;
    long at = -1, end = -1;
    int in_section = 0;
    while (file != NULL && getline(&line, &capacity, file) != -1)
    {
        line[strcspn(line, "\r\n")] = '\0';
        lines = realloc(lines, (count + 1) * sizeof(char *));
        lines[count] = strdup(line);
        copy = strdup(line);
        text = trim(copy);
        if ((name = section_of(text)) != NULL)
        {
            in_section = strcasecmp(name, section) == 0;
            if (in_section)
            {
                end = (long)count;
            }
        }
        else if (in_section && *text != '\0')
        {
            end = (long)count;
            if (at < 0 && (name = key_of(text, &old)) != NULL && strcasecmp(name, key) == 0)
            {
                at = (long)count;
            }
        }
        free(copy);
        count++;
    }
    if (file != NULL)
    {
        fclose(file);
    }
    free(line);
    file = fopen(path, "w");
    for (i = 0; file != NULL && i < count; i++)
    {
        if ((long)i == at)
        {
            fprintf(file, "%s=%s\n", key, value);
            continue;
        }
        fprintf(file, "%s\n", lines[i]);
        if (at < 0 && (long)i == end)
        {
            fprintf(file, "%s=%s\n", key, value);
        }
    }
    if (file != NULL && end < 0)
    {
        fprintf(file, "[%s]\n%s=%s\n", section, key, value);
    }
    for (i = 0; i < count; i++)
    {
        free(lines[i]);
    }
    free(lines);
    return file != NULL && fclose(file) == 0;
}

/* Copies the Windows folder, SystemRoot, followed by suffix into buffer; empty where SystemRoot is not set. */
static unsigned int folder(char *buffer, unsigned int size, const char *suffix)
{
    const char *root = getenv("SystemRoot");
    int length;
    if (root == NULL)
    {
        root = "";
        suffix = "";
    }
    length = snprintf(NULL, 0, "%s%s", root, suffix);
    if ((unsigned int)length >= size)
    {
        return (unsigned int)length + 1;
    }
    snprintf(buffer, size, "%s%s", root, suffix);
    return (unsigned int)length;
}

unsigned int GetWindowsDirectory(char *buffer, unsigned int size)
{
    return folder(buffer, size, "");
}

unsigned int GetSystemDirectory(char *buffer, unsigned int size)
{
    return folder(buffer, size, "/system32");
}
