/* Stand-in for the iOS mail/SMS plug-in that Email.cs calls: it only writes what it was asked to send. */
#include <stdio.h>

static const char *text(const char *s)
{
    return s ? s : "";
}

void _CallEmail(const char *title, const char *message, const char *recipient, const char *data)
{
    printf("Email title=<%s> message=<%s> recipient=<%s> data=<%s>\n", text(title), text(message), text(recipient), text(data));
    fflush(stdout);
}

void _SendSMS(const char *message, const char *recipient)
{
    printf("SMS message=<%s> recipient=<%s>\n", text(message), text(recipient));
    fflush(stdout);
}

void _SendData(const char *message)
{
    printf("Data message=<%s>\n", text(message));
    fflush(stdout);
}
