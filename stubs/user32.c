/*
 * Stand-in for MessageBoxW of Windows' user32.dll, for running RALLETO under Mono.
 * It prints the caption and the text to the terminal. For Yes/No (type 4) it reads y or n and
 * returns IDYES or IDNO; otherwise it waits for Enter and returns IDOK. At the end of its input,
 * or when its input is not a terminal and holds no answer yet, it answers IDOK or IDNO, so it
 * never waits on a pipe.
 */
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <unistd.h>

#define IDOK 1
#define IDYES 6
#define IDNO 7

static void print_utf16(const uint16_t *s)
{
    for (; s && *s; s++)
        fputc(*s < 0x80 ? (int)*s : '?', stdout);
}

int MessageBoxW(void *owner, const uint16_t *text, const uint16_t *caption, unsigned int type)
{
    int yes_no = (type & 0xF) == 4;
    char line[64];

    for (;;) {
        printf("[");
        print_utf16(caption);
        printf("] ");
        print_utf16(text);
        printf(yes_no ? " (y/n) " : " (Enter) ");
        fflush(stdout);

        struct pollfd input = { 0, POLLIN, 0 };
        if ((!isatty(0) && poll(&input, 1, 0) <= 0) || !fgets(line, sizeof line, stdin)) {
            printf("\n");
            return yes_no ? IDNO : IDOK;
        }
        if (!yes_no)
            return IDOK;
        if (line[0] == 'y' || line[0] == 'Y')
            return IDYES;
        if (line[0] == 'n' || line[0] == 'N')
            return IDNO;
    }
}
